using System.ComponentModel.DataAnnotations;
using DRAVOLIA.ControlSystem.Core.Database;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    //User is the user of the application.
    //This class is responsible for supplying application with username,
    //user id, permissions and to do so needs to be authenticated - and is the user is such by user service.

    public class User : Entity
    {
        [Required]
        public string Login { get; set; }
        /// <summary>
        /// Holds the processed form once it has passed through UserService; the constructor takes
        /// the plain text.
        /// </summary>
        public string Password { get; internal set; }

        public virtual PermissionStore PermissionStore { get; protected set; } = new PermissionStore();
        public virtual UserPreferences UserPreferences { get; protected set; } = new UserPreferences();
        
        /// <summary>
        /// Parameterless and id constructors are private, meant for materialisation by Entity
        /// Framework.
        /// </summary>
        private User() { }
        private User(int id) :base(id) { }

        public User(string login, string password)
        {
            Login = login;
            Password = password;
        }
    }
}
