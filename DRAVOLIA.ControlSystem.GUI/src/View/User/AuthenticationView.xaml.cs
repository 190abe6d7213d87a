/*
 * Code-behind for the login form. The button handler copies the password into the view model and
 * asks it to authenticate. On success it raises OnAuthenticated; on failure it briefly shows a
 * popup. The view model comes from the container as a non-shared instance and is held as the
 * DataContext.
 */
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.Util;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DRAVOLIA.ControlSystem.GUI.View.User
{
    /// <summary>
    /// Interaction logic for AuthenticationView.xaml
    /// </summary>
    public partial class AuthenticationView : UserControl
    {
        public event EventHandler OnAuthenticated;

        /// <summary>
        /// NonShared makes the container create a fresh view model for each view instead of reusing
        /// one instance.
        /// </summary>
        [Import(RequiredCreationPolicy = CreationPolicy.NonShared)]
        public AuthenticationViewModel ViewModel
        {
            get
            {
                return (AuthenticationViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public AuthenticationView()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }

        private void Authenticate(object sender, RoutedEventArgs e)
        {
            ViewModel.Password = PasswordBox.Password;
            // The password box is cleared before authenticating, so it ends up empty whether the
            // attempt succeeds or fails. The login field is cleared only on success.
            PasswordBox.Password = string.Empty;
            var authenticated = ViewModel.Authenticate();
            if (authenticated)
            {
                LoginInput.Text = string.Empty;
                OnAuthenticated.InvokeSafe(this, EventArgs.Empty);
            }
            else
            {
                NotAuthenticatedPopup.IsOpen = true;
                NotAuthenticatedPopup.StaysOpen = false;
                // On failure, a timer closes the popup after two seconds and stops itself on its
                // first tick.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(2);
                timer.Start();
                timer.Tick += (a, b) =>
                    {
                        NotAuthenticatedPopup.IsOpen = false;
                        timer.Stop();
                    };
            }
        }
    }
}
