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
            Assert.False(login.Authenticate());
            Assert.False(layout.IsAuthenticated);

            login.Password = "admin";
            Assert.True(login.Authenticate());
            Assert.Equal("admin", logged.LoggedUserName);
            Assert.True(layout.IsAuthenticated);

            layout.IsInService = true;
            logged.LogOut();
            Assert.Null(logged.LoggedUserName);
            Assert.False(layout.IsAuthenticated);
            Assert.False(layout.IsInService);
        }
    }
}
