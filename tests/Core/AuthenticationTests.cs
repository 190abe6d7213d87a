using DRAVOLIA.ControlSystem.Core.Authorization;
using Xunit;

namespace DRAVOLIA.Tests.Core
{
    public class AuthenticationTests
    {
        [Fact]
        public void SeededAdminLogsInThroughTheComposedContainer()
        {
            var authentication = CoreContainer.Container.GetExportedValue<IAuthenticationService>();

            Assert.True(authentication.LogIn("admin", "admin"));
            Assert.Equal("admin", authentication.LoggedUser.Login);
            authentication.LogOut();
        }
    }
}
