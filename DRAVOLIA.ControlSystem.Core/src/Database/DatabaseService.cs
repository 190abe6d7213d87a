/*
 * Database service exported through MEF and backed by the named SQLite connection. Constructing it
 * creates the schema if the database is absent. Every CreateDatabaseContext call returns a new
 * context that the caller owns and must dispose.
 */
using System.ComponentModel.Composition;
using Microsoft.EntityFrameworkCore;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;

namespace DRAVOLIA.ControlSystem.Core.Database
{
	[Export(typeof(IDatabaseService))]
	public class DatabaseService : IDatabaseService {
		[ImportingConstructor]
		internal DatabaseService(  ) {
			InitDatabase();
		}
		
		private const string CONNECTION_NAME = "DRAVOLIA Control System Connection";

		private void InitDatabase() {
			// EnsureCreated creates the database only when it does not exist; it does not alter an
			// existing schema.
			this.DatabaseSession( ctx => ctx.Database.EnsureCreated() );
		}

		public CoreDatabaseContext CreateDatabaseContext() {
			return new CoreDatabaseContext( CONNECTION_NAME );
		}
	}
}
