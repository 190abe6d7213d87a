/*
 * Defines a user-management screen: a grid of users, commands to add and save users, and a
 * toggleable permissions panel. UsersViewModel wraps each user from IUserService in a
 * UserViewModel and follows the service's user collection, adding or removing wrappers as it
 * changes. Each UserViewModel works on copies of the login, password, culture and permission
 * store, and keeps track of edits. SaveValues writes these copies back to the user and calls
 * UpdateUser. Before saving, the view flushes the permissions panel so that tree checks reach the
 * selected user's copied store.
 */
using MahApps.Metro.IconPacks;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.GUI.Util;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DRAVOLIA.Util;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View.User
{
    /// <summary>
    ///     Interaction logic for UsersView.xaml
    /// </summary>
    public partial class UsersView
    {
        #region Constructor

        [SuppressMessage(
            "Microsoft.Usage",
            "CA2214:DoNotCallOverridableMethodsInConstructors")]

        public UsersView()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
            // Selects the first row so that Selected has a user as soon as the grid has rows.
            UsersGrid.SelectedIndex = 0;
        }

        #endregion Constructor

        #region Properties

        private UserViewModel Selected => (UserViewModel)UsersGrid.SelectedItem;

        [Import]
        public UsersViewModel ViewModel
        {
            get => (UsersViewModel)DataContext;
            set => DataContext = value;
        }

        #endregion Properties

        #region Event handlers

        private void Delete_Click(
            Object sender,
            MouseButtonEventArgs e)
        {
            // A single click does nothing. A double click deletes the user selected in the grid,
            // if one is.
            if (e.ClickCount == 2 && Selected != null)
            {
                ViewModel.DeleteUser(Selected);
            }
        }

        private void Save_OnClick(
            Object sender,
            RoutedEventArgs e)
        {
            if (!ViewModel.Save.CanExecute(null)) return;
            // Flushing before Save copies pending tree checks into the shown user's
            // PermissionStore, which marks it dirty so SaveUsers picks it up.
            PermissionsView.ViewModel.FlushPermissions();
            ViewModel.Save.Execute(null);
        }

        private void Permissions_Click(
            Object sender,
            RoutedEventArgs e)
        {
            if (Selected == null) return;

            ToggleButton button = (ToggleButton)sender;

            // Clicking again for the user already shown forces the button off, so that click hides
            // the panel instead of reloading it.
            if (Selected == PermissionsView.ViewModel.CurrentUser)
                button.IsChecked = false;

            // A null IsChecked (the third state) matches neither case, so nothing changes.
            switch (button.IsChecked)
            {
                case true:
                    ViewModel.PermissionsVisibility = Visibility.Visible;
                    PermissionsView.ViewModel.SetUserPermissions(Selected);
                    break;

                case false:
                    ViewModel.PermissionsVisibility = Visibility.Collapsed;
                    PermissionsView.ViewModel.SetUserPermissions(null);
                    break;
            }
        }

        #endregion Event handlers
    }
    
    [Export]
    public class UsersViewModel : NotifyStorage
    {
        #region Constructor

        [ImportingConstructor]
        public UsersViewModel(
            IUserService userService,
            IAuthenticationService authenticationService)
        {
            this.authenticationService = authenticationService;
            this.userService = userService;

            PermissionsVisibility = Visibility.Collapsed;

            // Existing users are wrapped now; users added or removed later reach the grid through
            // UsersChanged, subscribed on the next line.
            userService.Users.ForEach(u => Users.Add(new UserViewModel(u, userService)));

            ((INotifyCollectionChanged)userService.Users).CollectionChanged += UsersChanged;
            Save = new SimpleCommand(o => SaveUsers());
            AddUser = new SimpleCommand(o => AddNewUser());
        }

        #endregion Constructor

        #region Properties

        public ICommand Save { get; }

        public ICommand AddUser { get; }

        public Visibility PermissionsVisibility
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        public ObservableCollection<UserViewModel> Users { get; } = new ObservableCollection<UserViewModel>();

        #endregion Properties

        #region Event handlers

        private void UsersChanged(
            Object sender,
            NotifyCollectionChangedEventArgs e)
        {
            CollectionUtils.NotNull(e.NewItems).Cast<Core.Authorization.User>().ForEach(u => Users.Add(new UserViewModel(u, userService)));
            // Wrappers are matched to removed users by their User object.
            CollectionUtils.NotNull(e.OldItems).Cast<Core.Authorization.User>().ForEach(u => Users.Remove(Users.First(uvm => uvm.User == u)));
        }

        #endregion Event handlers

        #region Methods

        protected void SaveUsers()
        {
            // Only wrappers with unsaved edits are written back, so each of them calls UpdateUser
            // once.
            Users.Where(u => u.IsDirty).ForEach(u => u.SaveValues());
        }

        public void DeleteUser(UserViewModel user)
        {
            user.Delete();
        }

        protected void AddNewUser()
        {
            // Tries "user", then "user1", "user2" and so on, and adds the first login no user has
            // yet. With "user" and "user1" taken, "user2" is created with a random 12-character
            // password. The wrapper appears in the grid through UsersChanged.
            for (Int32 i = 0;; i++)
            {
                String userName = "user" + (i == 0 ? "" : i.ToString());
                if (userService.Users.Any(u => u.Login == userName)) { continue; }
                Core.Authorization.User user = new Core.Authorization.User(userName, new StringGenerator().GenerateRandomString(12));
                userService.AddUser(user);

                break;
            }
        }

        #endregion Methods

        #region Members

        protected readonly IAuthenticationService authenticationService;

        protected readonly IUserService userService;

        #endregion Members
    }

    public class UserViewModel : NotifyStorage
    {
        #region Constructor

        public UserViewModel(
            Core.Authorization.User user,
            IUserService userService)
        {
            this.User = user;
            this.userService = userService;
            ReloadValues();
        }

        #endregion Constructor

        #region Properties

        public Core.Authorization.User User { get; }

        public String Name
        {
            get => Get<String>();
            set => Set(value);
        }

        public String Password
        {
            // The getter always returns a mask; the entered value is kept in storage and read by
            // SaveValues through Get with the property's name.
            get => "****";
            set
            {
                Set(value);
                OnPropertyChanged();
            }
        }

        protected UserPreferences UserPreferences => this.User.UserPreferences;

        public PermissionStore PermissionStore
        {
            get => Get<PermissionStore>();
            set => Set(value);
        }

        public System.Globalization.CultureInfo SelectedCulture
        {
            get => Get<System.Globalization.CultureInfo>();
            set => Set(value);
        }

        #endregion Properties

        #region Methods

        public void ReloadValues()
        {
            Name = User.Login;
            // Clears any pending password, so a save without a new entry passes null to
            // UpdateUser.
            Password = null;

            // With no preferred language stored, no culture is selected.
            SelectedCulture = UserPreferences.PrefferedLanguage == null
                ? null
                : new System.Globalization.CultureInfo(UserPreferences.PrefferedLanguage);
            
            // Edits go to a clone, so the user's own store changes only when SaveValues copies
            // them back.
            PermissionStore = (PermissionStore)User.PermissionStore.Clone();
            // Resets the dirty state after loading, so loaded values do not count as edits.
            CleanDirty();
        }

        public void SaveValues()
        {
            User.Login = Name;

            String password = Get<String>(nameof(Password));
            
            // Only the two-letter language code of the chosen culture is stored; no selection
            // stores null.
            UserPreferences.PrefferedLanguage = SelectedCulture?.TwoLetterISOLanguageName;

            // The user's existing store is cleared and refilled rather than replaced, so that same
            // store object keeps the edited permissions.
            User.PermissionStore.Permissions.Clear();
            PermissionStore.Permissions.ForEach(p => User.PermissionStore.AddPermission(p));

            userService.UpdateUser(User, password);
            CleanDirty();
        }

        public void Delete()
        {
            userService.DeleteUser(User);
        }

        #endregion Methods

        #region Members

        private readonly IUserService userService;

        #endregion Members
    }
}
