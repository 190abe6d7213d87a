/*
 * Loads and persists users through the entity service base, exposing them as Users with their
 * permission store and preferences loaded alongside. Before a save, AddUser and UpdateUser replace
 * a supplied password with the processor's GeneratePassword result, while a blank one keeps the
 * stored value. Authenticate finds a user by login and verifies the supplied password against the
 * stored value. On construction, an empty user collection is seeded with two users holding
 * wildcard permissions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Security;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Authorization
{
    /// <summary> User service persist <see cref="User"/> </summary>
    [Export(typeof(IUserService))]
    [AutoCreate]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserService : EntityService<User>, IUserService
    {
        public ReadOnlyObservableCollection<User> Users => Entities;

        private readonly IPasswordProcessor passwordProcessor;
        [ImportingConstructor]
        internal UserService(IDatabaseService dbService, IPasswordProcessor passwordProcessor) : base(dbService)
        {
            this.passwordProcessor = passwordProcessor;

            InitUsers();
        }


        protected override IQueryable<User> GetEntities()
        {
            // Loads each user's permission store and preferences in the same query.
            return base.GetEntities().Include(u => u.PermissionStore).Include(u => u.UserPreferences);
        }
        
        private void InitUsers()
        {
            // Seeding runs only when no user exists, so later edits to these accounts are never
            // overwritten.
            if (Users.Any()) return;

            var sys = new User("service", "service");
            sys.PermissionStore.AddPermission(Permission.Wildcard);
            // The wildcard alone does not grant the explicitly required Service definition, so the
            // service user also gets the exact Service chain. The admin user below lacks it.
            sys.PermissionStore.AddPermission(new Permission(CorePermissions.PERM_SERVICE));
            AddUser(sys);

            var admin = new User("admin", "admin");
            admin.PermissionStore.AddPermission(Permission.Wildcard);
            AddUser(admin);
        }
        public User Authenticate(string login, string password)
        {
            Logging.LoggingUtils.Log(new Logging.LogEntry(Logging.Severity.Info, Logging.LogSource.Application(), $"Authenticating [{login}]"));

            // The login comparison is exact and case-sensitive. An unknown login returns null
            // without calling the processor.
            var user = Users.FirstOrDefault(u => u.Login == login);
            if (user == null) return null;

            return passwordProcessor.Verify(user.Password, password) ? user : null;
        }

        protected void ProcessPassword(User user, string password)
        {
            // A blank password restores the stored one, looked up by Id. First throws if no stored
            // user has that Id.
            if (string.IsNullOrWhiteSpace(password)) {

                // Reset to current, because this is perhaps edition of users data, without change of password
                var currentPassword = base.GetEntities().First(u => u.Id == user.Id).Password;

                user.Password = currentPassword;

            } else {

                var processedPassword = passwordProcessor.GeneratePassword(password);

                user.Password = processedPassword;

            }
        }

        public void AddUser(User user)
        {
            Logging.LoggingUtils.Log(new Logging.LogEntry(Logging.Severity.Info, Logging.LogSource.Application(), $"Adding user [{user.Login}]"));

            // The user's own Password field is treated as plain input and is replaced by the
            // processed value before the entity is added.
            ProcessPassword(user, user.Password);

            AddEntity(user);
        }

        public void DeleteUser(User user)
        {
            Logging.LoggingUtils.Log(new Logging.LogEntry(Logging.Severity.Info, Logging.LogSource.Application(), $"Deleting user [{user.Login}]"));

            DeleteEntity(user);
        }

        public void UpdateUser(User user, string password = null)
        {
            Logging.LoggingUtils.Log(new Logging.LogEntry(Logging.Severity.Info, Logging.LogSource.Application(), $"Updating user [{user.Login}]"));

            // A null password, the default, keeps the stored password.
            ProcessPassword(user, password);

            UpdateEntity(user);
        }

        /// <summary>
        /// This is a hack to force EF to update user's 'owned entities', because it does not work with them
        /// </summary>
        protected override void UpdateEntityRange(IEnumerable<User> entityRange)
        {
            entityRange.Select(e => DbContext.Entry(e.PermissionStore)).ForEach(e => e.State = EntityState.Modified);

            entityRange.Select(e => DbContext.Entry(e.UserPreferences)).ForEach(e => e.State = EntityState.Modified);

            base.UpdateEntityRange(entityRange);
        }

        protected override void Validate()
        {
            ISet<string> logins = new HashSet<string>();

            // Only entities in EntitiesDirty are checked, so duplicates are found among them only.
            // Logins are compared with the default ordinal, case-sensitive string comparer.
            foreach (User user in EntitiesDirty)
            {
                string login = user.Login;

                if (string.IsNullOrWhiteSpace(login))
                    throw new InvalidDataException("User login cannot be empty!");

                if (logins.Contains(login))
                    throw new InvalidDataException($"Duplicate user login '{login}'!");
                else logins.Add(login);

            }
        }
    }
}
