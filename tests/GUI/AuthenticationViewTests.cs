/*
 * Composes the authentication view models from GUI parts and checks how they react to one another.
 * Logging in through AuthenticationViewModel must update LoggedViewModel and the layout, and
 * logging out must clear the user and leave service mode. The second test checks that a permission
 * the user holds but which is no longer defined does not stop the defined ones from showing as
 * granted.
 */
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.GUI.View;
using DRAVOLIA.ControlSystem.GUI.View.User;
using Xunit;

namespace DRAVOLIA.Tests.GUI
{
    public class AuthenticationViewTests
    {
        [Fact]
        public void LoggingInShowsTheUserAndLoggingOutLeavesServiceMode()
        {
            var container = GuiParts.Compose(typeof(AuthenticationViewModel), typeof(LoggedViewModel), typeof(ApplicationLayoutViewModel));
            var login = container.GetExportedValue<AuthenticationViewModel>();
            var logged = container.GetExportedValue<LoggedViewModel>();
            var layout = container.GetExportedValue<ApplicationLayoutViewModel>();

            login.Login = "admin";
            login.Password = "wrong";
            // A wrong password must fail and leave the layout unauthenticated.
            Assert.False(login.Authenticate());
            Assert.False(layout.IsAuthenticated);

            login.Password = "admin";
            Assert.True(login.Authenticate());
            Assert.Equal("admin", logged.LoggedUserName);
            Assert.True(layout.IsAuthenticated);

            // Service mode is switched on first, so the test can see the logout switch it off.
            layout.IsInService = true;
            logged.LogOut();
            Assert.Null(logged.LoggedUserName);
            Assert.False(layout.IsAuthenticated);
            Assert.False(layout.IsInService);
        }

        [Fact]
        public void SelectingAUserWithAPermissionNoLongerDefinedTicksTheDefinedOnes()
        {
            var container = GuiParts.Compose(typeof(PermissionsViewModel));
            var permissions = container.GetExportedValue<PermissionsViewModel>();
            var user = new User("operator", "operator");
            // "Removed" is not a defined permission; PERM_LOG must still show as granted.
            user.PermissionStore.AddPermission(new Permission("Removed")).AddPermission(new Permission(CorePermissions.PERM_LOG));

            permissions.SetUserPermissions(new UserViewModel(user, container.GetExportedValue<IUserService>()));

            Assert.True(permissions.Permissions.Single(p => p.Value.PermissionName == CorePermissions.PERM_LOG).Value.HasPermission);
        }
    }
}
