/*
 * Logs a user in by name and password, logs out, and exposes the logged-in user.
 */
namespace DRAVOLIA.ControlSystem.Core.Authorization {
    public interface IAuthenticationService {
        User LoggedUser { get; }

        bool LogIn(string userName, string password);

        void LogOut();
    }
}
