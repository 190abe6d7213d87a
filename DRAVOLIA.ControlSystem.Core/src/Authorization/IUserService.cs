/*
 * Keeps a read-only observable user list, authenticates by login and password, and adds, deletes
 * or updates users, with the password optional on update.
 */
using System.Collections.ObjectModel;

namespace DRAVOLIA.ControlSystem.Core.Authorization {

    public interface IUserService {
        ReadOnlyObservableCollection<User> Users { get; }

        User Authenticate(string login, string password);

        void AddUser(User user);
        void DeleteUser(User user);
        void UpdateUser(User user, string password = null);
    }

}
