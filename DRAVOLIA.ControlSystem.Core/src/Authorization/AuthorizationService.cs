/*
 * Answers permission checks against the logged user's permission store. It turns every
 * AuthenticationEvent into a PermissionsChangedEvent, so both login and logout tell listeners that
 * permissions may differ.
 */
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IAuthorizationService))]
    public class AuthorizationService : IAuthorizationService
    {
        protected readonly IAuthenticationService authenticationService;
        protected readonly IEventDispatcher eventDispatcher;
        protected readonly DelegateEventListener<AuthenticationEvent> authEventListener;

        [ImportingConstructor]
        public AuthorizationService(IAuthenticationService authenticationService, IEventDispatcher eventDispatcher)
        {
            this.authenticationService = authenticationService;
            this.eventDispatcher = eventDispatcher;

            authEventListener = new DelegateEventListener<AuthenticationEvent>(eventDispatcher,
                ev => FirePermissionEvent());
        }

        public bool HasPermissions(System.Collections.Generic.IEnumerable<PermissionDefinition> permissions)
        {
            PermissionStore permStore = authenticationService.LoggedUser?.PermissionStore;

            // With no logged user every check fails, even for an empty list.
            if (permStore == null) return false;

            // Every definition must be granted, so an empty list yields true once someone is
            // logged in.
            return permissions.All(p => permStore.HasPermission(p));
        }

        private void FirePermissionEvent()
        {
            eventDispatcher.DispatchEvent(new PermissionsChangedEvent());
        }
    }
}
