using System.Collections.Generic;

namespace DRAVOLIA.ControlSystem.Core.Authorization {
    /// <summary>
    /// A single call checks a whole set of permissions.
    /// </summary>
    public interface IAuthorizationService {

        /// <summary>
        /// A user or module may need to check if they have permission.
        /// </summary>

        bool HasPermissions(IEnumerable<PermissionDefinition> permissions);
    }
}
