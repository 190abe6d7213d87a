/*
 * Collects permission definitions into one list. The Shared creation policy gives every importer
 * the same instance, so definitions registered by one part are visible to all the others.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    /// <summary> Stores all application defined permission definitions. </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export]
    public class ApplicationPermissions
    {
        public IList<PermissionDefinition> Permissions { get; } = new List<PermissionDefinition>();

        public void AddPermissionDefinitionRange(IEnumerable<PermissionDefinition> permission) {
            permission.ForEach(AddPermissionDefinition);
        }

        public void AddPermissionDefinition(PermissionDefinition permission) {
            // Appends without checking for duplicates.
            Permissions.Add(permission);
        }
    }
}
