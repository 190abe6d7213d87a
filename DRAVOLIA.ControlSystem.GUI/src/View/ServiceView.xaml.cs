using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Interakční logika pro ServiceView.xaml
    /// </summary>
    public partial class ServiceView : UserControl
    {
        private readonly DelegateEventListener<AuthenticationEvent> eventListener;

        public ServiceView()
        {
            InitializeComponent();
            
            // do not create eventListener if we are in design mode
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // listen to authentication changes
                var eventDispatcher = ContainerService.GetExportedValue<IEventDispatcher>();
                eventListener = new DelegateEventListener<AuthenticationEvent>(eventDispatcher, OnAuthenticate);
            }
            // This also runs in design mode, where no listener exists.
            SelectFirstVisibleTab();
        }

        private void OnAuthenticate(AuthenticationEvent authenticationEvent) {
            if (authenticationEvent.IsLoggingIn) {// possibility of some tabs not being shown for user with low authorization, select some visible tab
                SelectFirstVisibleTab();
            }
        }

        /// <summary>
        /// Selects the first tab whose Visibility is Visible. If none is visible, the selection is
        /// left as it was. Every item must be a TabItem, or the cast throws.
        /// </summary>
        private void SelectFirstVisibleTab() {
            foreach (var item in Tab.Items) {
                var tabItem = (TabItem) item;
                if (tabItem.Visibility == Visibility.Visible) {
                    Tab.SelectedItem = tabItem;
                    break;
                }
            }
        }

    }
}
