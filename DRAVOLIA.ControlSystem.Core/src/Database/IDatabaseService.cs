/*
 * Creates a CoreDatabaseContext on each call, using Entity Framework Core types.
 */
using Microsoft.EntityFrameworkCore;

namespace DRAVOLIA.ControlSystem.Core.Database {
    public interface IDatabaseService {
        CoreDatabaseContext CreateDatabaseContext();
    }
}
