/*
 * Feeds the main menu with the service-mode flag, its derived visibilities and whether the machine
 * is idle. Service mode lives in the shared ApplicationLayoutViewModel: this model listens to that
 * model's PropertyChanged and raises its own notifications in turn, while machine state events
 * update IsMachineIdle.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    [Export]
    public class MainMenuViewModel : NotifyStorage {
        
        protected readonly ApplicationLayoutViewModel applicationState;
        protected readonly EventListenerBase<MachineStateChangedEvent> eventListener;

        public bool IsInService => applicationState.IsInService;
        /// <summary>
        /// Stays true until the first machine state event arrives.
        /// </summary>
        public bool IsMachineIdle { get; private set; } = true;

        /// <summary>
        /// The two visibilities are opposites: in service mode VisibleInService is Visible and
        /// VisibleInNormal is Collapsed.
        /// </summary>
        public Visibility VisibleInService => IsInService ? Visibility.Visible : Visibility.Collapsed;
        public Visibility VisibleInNormal => !IsInService ? Visibility.Visible : Visibility.Collapsed;
        
        [ImportingConstructor]
        public MainMenuViewModel(ApplicationLayoutViewModel applicationState, IEventDispatcher eventDispatcher) {
            this.applicationState = applicationState;
            
            eventListener = new DelegateEventListener<MachineStateChangedEvent>(eventDispatcher, MachineStateChanged);
            applicationState.PropertyChanged += ApplicationStateOnPropertyChanged;
        }

        private void MachineStateChanged(MachineStateChangedEvent ev) {
            IsMachineIdle = ev.MachineState == MachineState.Idle;
            OnPropertyChanged(nameof(IsMachineIdle));
        }

        private void ApplicationStateOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // nameof on this class's property gives the same string as the layout model's
            // IsInService property.
            if (e.PropertyName == nameof(IsInService)) {
                // Raised as a general change because IsInService and both visibilities depend on
                // the shared flag.
                OnPropertiesChanged();
            }
        }

        public void SetService(bool isInService) {
            applicationState.IsInService = isInService;
        }
    }
}
