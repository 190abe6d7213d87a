/*
 * Defines a logout view and its view model, which tracks the logged-in user's login name and
 * forwards logout requests to the authentication service. The view model subscribes to
 * authentication events when it is built. On each event it updates LoggedUserName and raises a
 * change notification so bindings refresh. The view gets its view model by injection, which stores
 * it as the DataContext.
 */
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Event;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.User
{
    /// <summary>
    ///     Interaction logic for LogoutView.xaml
    /// </summary>
    public partial class LogoutView
    {
        #region Constructor

        public LogoutView()
        {
            // Imports are satisfied before InitializeComponent, so ViewModel (and with it the
            // DataContext) is set before the XAML bindings are created.
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        [Import]
        public LoggedViewModel ViewModel
        {
            get => (LoggedViewModel)DataContext;
            set => DataContext = value;
        }

        #endregion Properties

        #region Event handlers

        private void Logout_OnClick(
            Object sender,
            RoutedEventArgs e)
        {
            ViewModel.LogOut();
        }

        #endregion Event handlers
    }
    
    [Export]
    public class LoggedViewModel : NotifyBase
    {
        #region Constructor

        [ImportingConstructor]
        public LoggedViewModel(
            IAuthenticationService authenticationService,
            IEventDispatcher eventDispatcher)
        {
            this.authenticationService = authenticationService;
            // The listener is kept in a field and calls AuthenticationChanged for each
            // AuthenticationEvent sent through the dispatcher.
            this.eventListener =
                new DelegateEventListener<AuthenticationEvent>(
                    eventDispatcher,
                    AuthenticationChanged);
        }

        #endregion Constructor

        #region Properties

        public String LoggedUserName { get; protected set; }

        #endregion Properties

        #region methods

        private void AuthenticationChanged(
            AuthenticationEvent authenticationEvent)
        {
            // When the event carries no current user, as after a logout, the name becomes null.
            LoggedUserName = authenticationEvent.CurrentUser?.Login;
            // The auto-property setter raises no notification, so the change is announced here by
            // hand.
            OnPropertyChanged(nameof(LoggedUserName));
        }

        public void LogOut()
        {
            this.authenticationService.LogOut();
        }

        #endregion methods

        #region Members

        private readonly IAuthenticationService authenticationService;
        private DelegateEventListener<AuthenticationEvent> eventListener;

        #endregion Members
    }
}
