/*
 * Raised when the logged user changes. It carries the new user, or null on logout.
 */
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    public class AuthenticationEvent : EventBase
    {
        public User CurrentUser { get; }

        public bool IsLoggingIn => CurrentUser != null;

        public AuthenticationEvent(User currentUser)
        {
            CurrentUser = currentUser;
        }
    }
}
