/*
 * Checks the Core login, user and permission services taken from the shared test container. It
 * covers the seeded admin and service accounts, persistence of users through the database, and how
 * a granted permission chain covers required ones. The container's state, such as the logged-in
 * user, is shared across tests, so each successful login is followed by LogOut.
 */
using System;
using System.IO;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Database;
using DRAVOLIA.ControlSystem.Core.Security;
using Xunit;
using static DRAVOLIA.Tests.Core.CoreContainer;

namespace DRAVOLIA.Tests.Core
{
    [Collection(COLLECTION)]
    public class AuthenticationTests
    {
        [Fact]
        public void SeededUsersLogInAndOutAndOnlyServiceHoldsItsExplicitPermission()
        {
            var authentication = Get<IAuthenticationService>();
            var authorization = Get<IAuthorizationService>();

            Assert.False(authentication.LogIn("admin", "wrong"));
            Assert.False(authentication.LogIn("", "admin"));
            // Admin logs in, yet lacks ServicePermission, which only the service account holds
            // explicitly.
            Assert.True(authentication.LogIn("admin", "admin"));
            Assert.False(authorization.HasPermissions(new[] { CorePermissions.ServicePermission }));
            authentication.LogOut();
            // After LogOut even an empty permission list is refused, so HasPermissions needs a
            // logged-in user before anything is checked.
            Assert.False(authorization.HasPermissions(new PermissionDefinition[0]));
            Assert.True(authentication.LogIn("service", "service"));
            Assert.True(authorization.HasPermissions(new[] { CorePermissions.ServicePermission }));
            authentication.LogOut();
        }

        [Fact]
        public void UsersAreAddedUpdatedAndDeletedInTheDatabase()
        {
            var users = Get<IUserService>();
            // A GUID in the login keeps the user unique across runs against the same database.
            var login = "operator" + Guid.NewGuid();
            var user = new User(login, "first");
            user.PermissionStore.AddPermission(new Permission(CorePermissions.PERM_MODULE));

            // A new user with the existing login admin is refused with InvalidDataException.
            Assert.Throws<InvalidDataException>(() => users.AddUser(new User("admin", "refused")));
            users.AddUser(user);
            users.UpdateUser(user, "second");
            // Reloaded builds a new UserService over the same database, so the checks below see
            // what was stored rather than what the first service holds.
            var stored = Reloaded();
            Assert.Single(stored.Users, u => u.Login == "admin");
            // The old password no longer authenticates, showing that UpdateUser replaced it. The
            // new password returns a user whose permission came back through storage.
            Assert.Null(stored.Authenticate(login, "first"));
            Assert.True(stored.Authenticate(login, "second").PermissionStore.HasPermission(new PermissionDefinition(CorePermissions.PERM_MODULE)));
            users.DeleteUser(user);
            Assert.DoesNotContain(Reloaded().Users, u => u.Login == login);
        }

        [Theory]
        [InlineData("Module", "Module.Create", true)]
        [InlineData("*", "Module.Create", true)]
        [InlineData("Module.Create", "Module", false)]
        [InlineData("Module.Create", "Module.Delete", false)]
        public void GrantedPermissionCoversTheChainsItPrefixes(string granted, string required, bool covered)
        {
            // FromString takes the dotted form, and the required side is split on dots into its
            // chain.
            var store = new PermissionStore().AddPermission(Permission.FromString(granted));

            // "Module" covers "Module.Create" as a prefix, and "*" covers any chain. A longer
            // granted chain does not cover its parent, and a sibling such as Module.Delete is not
            // covered either.
            Assert.Equal(covered, store.HasPermission(new PermissionDefinition(required.Split('.'))));
        }

        private static UserService Reloaded() => new UserService(Get<IDatabaseService>(), Get<IPasswordProcessor>());
    }
}
