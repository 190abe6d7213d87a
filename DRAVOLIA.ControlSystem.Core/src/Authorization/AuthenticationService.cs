/*
 * Tracks the single logged-in user. LogIn asks the user service to authenticate the credentials
 * and stores the user on success, while LogOut clears it. Every change of the stored user goes
 * through the LoggedUser setter, which dispatches an AuthenticationEvent, so listeners such as the
 * authorization service learn of both logins and logouts. The current user is also stamped onto
 * each new log entry.
 */
using System;
using System.ComponentModel.Composition;
using System.Security;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    [Export(typeof(IAuthenticationService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuthenticationService : IAuthenticationService
    {
        protected readonly IUserService userService;
        protected readonly IEventDispatcher eventDispatcher;
        /// <summary>
        /// Constructor.
        /// </summary>
        [ImportingConstructor]
        internal AuthenticationService(IUserService userService, IEventDispatcher eventDispatcher, Logger logger)
        {
            this.userService     = userService;
            this.eventDispatcher = eventDispatcher;

            // The handler reads LoggedUser as each entry is created, so an entry gets whoever is
            // logged in at that moment, or null.
            logger.NewLogEntry += e => e.SetUser(LoggedUser);
        }

        private User loggedUser;
        public User LoggedUser {
            get {
                return loggedUser;
            }
            // The setter is private so that only LogIn and LogOut change the user, and each change
            // dispatches one event.
            private set {
                loggedUser = value;
                eventDispatcher.DispatchEvent(new AuthenticationEvent(value));
            }
        }

        public bool  IsUserLogged => LoggedUser != null;

        /// <summary> Log in the <see cref="User"/>. </summary>
        /// <returns>True if successful,</returns>
        /// <exception cref="InvalidOperationException">If there was already a user logged in.</exception>
        /// <seealso cref="IAuthenticationService.LogOut"/>
        public bool LogIn(string userName, string password)
        {
            LoggingUtils.Log(new LogEntry(Severity.Debug, LogSource.Application(), $"Authenticating [{userName}]"));

            if (LoggedUser != null) throw new InvalidOperationException("Cannot log in when someone is already logged in!");

            User newUser = userService.Authenticate(userName, password);
            // A failed authentication leaves LoggedUser null and dispatches no event.
            if (newUser != null) {
                LoggedUser = newUser;
                LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), $"User [{userName}] successfully authenticated."));
            } else {
                LoggingUtils.Log(new LogEntry(Severity.Debug, LogSource.Application(), $"User [{userName}] not authenticated."));
            }
            // The user was null on entry, so this is true only when the credentials were accepted.
            return IsUserLogged;
        }

        /// <summary> Log out the user .</summary>
        /// <exception cref="InvalidOperationException"> If there was no user logged in.</exception>
        /// <seealso cref="IAuthenticationService.LogIn"/>
        public void LogOut()
        {
            if (LoggedUser == null) throw new InvalidOperationException("Cannot log out when noone is logged in!");

            LoggedUser = null;
        }

    }
}
