/*
 * Defines the core permission names and, when constructed, registers ten definitions built from
 * them into the shared ApplicationPermissions list.
 */
using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Lifecycle;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    [AutoCreate]
    public class CorePermissions
    {
        public const string PERM_DEBUG              = "Debug";
        public const string PERM_SERVICE            = "Service";
        public const string PERM_MODULE             = "Module";
        public const string PERM_LOG                = "Log";
        public const string PERM_CONFIGURATION      = "Configuration";
        public const string PERM_USER_MANAGEMENT    = "UserManagement";
        public const string PERM_MATERIAL_DEFINITION= "MaterialDefinition";


        /// <summary>
        /// This definition is explicitly required, so a wildcard entry with an empty chain does not
        /// grant it. The match loop runs zero times, the lengths 1 and 0 differ, and
        /// IsPermissionGrantedBy returns false. A store must hold a Permission whose chain is
        /// exactly Service.
        /// </summary>
        public static PermissionDefinition ServicePermission { get; } = new PermissionDefinition(PERM_SERVICE)
        {
            ExplicitlyRequired = true,
        };

        protected readonly ApplicationPermissions applicationPermissions;

        [ImportingConstructor]
        public CorePermissions(ApplicationPermissions applicationPermissions)
        {
            this.applicationPermissions = applicationPermissions;

            // Registration happens once per instance, and the shared list has no duplicate check,
            // so a second CorePermissions built on it would add every definition again.
            InitPermissions();
        }
        
        protected void InitPermissions()
        {
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_DEBUG));
            applicationPermissions.AddPermissionDefinition(ServicePermission);

            // Module
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_MODULE));
            // A store entry Module grants this definition, because Module is a prefix and the
            // definition is not explicitly required. An entry Module.Create does not grant the
            // plain Module definition, because the longer entry runs past it.
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_MODULE, BasicPermissions.PERM_SET_AVAILABILITY));
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_MODULE, BasicPermissions.PERM_CREATE));

            // Log
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_LOG));

            // Configuration
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_CONFIGURATION));
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_CONFIGURATION, "Settings"));

            // User Management
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_USER_MANAGEMENT));

            // Material
            applicationPermissions.AddPermissionDefinition(new PermissionDefinition(PERM_MATERIAL_DEFINITION));
        }
    }
}
