using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    /// <summary>
    /// Event. Logged <see cref="User"/> in <see cref="IAuthenticationService"/> permissions has been changed.
    /// </summary>
    public class PermissionsChangedEvent : EventBase { }
}
