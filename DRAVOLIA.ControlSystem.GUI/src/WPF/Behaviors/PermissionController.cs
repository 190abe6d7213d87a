using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.GUI.WPF.Behaviors
{
    [Export]
    public class PermissionController
    {
        readonly IAuthorizationService authorizationService;
        readonly DelegateEventListener<PermissionsChangedEvent> eventListener;
        readonly ApplicationPermissions applicationPermissions;

        public Action PermissionsChanged { get; set; }

        protected readonly ISet<PermissionDefinition> requiredPermissions = new HashSet<PermissionDefinition>(); 

        /// <summary>
        /// Each set parses the string and adds every parsed entry to the existing set, so repeated
        /// sets accumulate rather than replace.
        /// </summary>
        public string RequiredPermissions
        {
            set
            {
                var applicationPerms = applicationPermissions.Permissions;
                var perms = PermissionsStringSerializer.FromString(value);

                foreach (var perm in perms)
                {
                    // A match needs the same permission sequence in the same order as an
                    // ApplicationPermissions entry; the shared definition is stored, not the
                    // parsed one.
                    var applicationPerm = applicationPerms.FirstOrDefault(ap =>ap.Permissions.SequenceEqual(perm.Permissions));
                    // Debug.Assert checks only in debug builds.
                    Debug.Assert(applicationPerm != null);
                    requiredPermissions.Add(applicationPerm);
                }
            }
        }

        /// <summary>
        /// Resolves all three dependencies from ContainerService, so instances created with new, as
        /// the visibility behavior does, still get them.
        /// </summary>
        public PermissionController() : this(ContainerService.GetExportedValue<IAuthorizationService>(),
                                             ContainerService.GetExportedValue<IEventDispatcher>(),
                                             ContainerService.GetExportedValue<ApplicationPermissions>()) {}

        public PermissionController(IAuthorizationService authorizationService, IEventDispatcher eventDispatcher, ApplicationPermissions applicationPermissions)
        {
            this.authorizationService = authorizationService;
            this.applicationPermissions = applicationPermissions;
            // The listener invokes PermissionsChanged for each PermissionsChangedEvent, so the
            // callback must be assigned before such an event arrives.
            eventListener = new DelegateEventListener<PermissionsChangedEvent>(eventDispatcher, ev => PermissionsChanged());
        }

        public bool HasPermissions()
        {
            // The whole required set goes to the authorization service in one call.
            return authorizationService.HasPermissions(requiredPermissions);
        }
    }
}
