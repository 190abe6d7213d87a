/*
 * Holds the entered login and password and passes them to the imported authentication service,
 * returning whether the login succeeded.
 */
using DRAVOLIA.ControlSystem.Core.Authorization;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.GUI.View.User
{
    [Export]
    public class AuthenticationViewModel
    {
        public readonly IAuthenticationService authenticationService;

        public string Login
        {
            get;
            set;
        }

        /// <summary>
        /// AuthenticationView sets this from its password box just before calling Authenticate.
        /// </summary>
        public string Password
        {
            get;
            set;
        }

        [ImportingConstructor]
        public AuthenticationViewModel(IAuthenticationService authenticationService)
        {
            this.authenticationService = authenticationService;
        }

        public bool Authenticate()
        {
            // Returns the result of LogIn unchanged.
            return authenticationService.LogIn(Login, Password);
        }
    }
}
