/*
 * View model behind manual machine movement. It forwards jog starts and stops and a move-to-zero
 * request to IManualMovementService. Machine state events turn two groups of controls on or off.
 * Speed holds a value in millimetres per minute that MoveToZero uses, and the target of that move
 * comes from the current start configuration each time it is called.
 */
using System.ComponentModel.Composition;
using System.Windows;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.Geometry;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.GUI.View.Movement
{
    [Export]
    public class ManualMovementViewModel : NotifyStorage
    {
        protected readonly IManualMovementService movementService;

        protected readonly ICurrentStartConfigurationService startConfigurationService;

        protected readonly DelegateEventListener<MachineStateChangedEvent> machineStateListener;

        public bool ControlsEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool MovementControlsEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public double Speed
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        [ImportingConstructor]
        public ManualMovementViewModel(IManualMovementService movementService, ICurrentStartConfigurationService startConfigurationService, IEventDispatcher eventDispatcher)
        {
            this.movementService = movementService;
            this.startConfigurationService = startConfigurationService;
            // The listener is kept in a field for the view model's lifetime.
            machineStateListener = new DelegateEventListener<MachineStateChangedEvent>(eventDispatcher, MachineStateChanged);
            // Both groups of controls stay enabled until the first MachineStateChangedEvent
            // arrives.
            ControlsEnabled = true;
            MovementControlsEnabled = true;
        }

        private void MachineStateChanged(MachineStateChangedEvent ev)
        {
            // General controls need the Idle state, while movement controls stay enabled in
            // every state except a running CNC program.
            ControlsEnabled = ev.MachineState == MachineState.Idle;
            MovementControlsEnabled = ev.MachineState != MachineState.CncProgram;
        }

        /// <summary>
        /// The speeds arrive per minute for each axis. For example, (600, 0, -120) is divided by 60
        /// and becomes (10, 0, -2) before it reaches the service.
        /// </summary>
        public void StartMovement(Vector3 speeds)
        {
            speeds/=60; //change units from per minute to per second because movement services works with those
            movementService.StartMovement(speeds);
        }

        public void StopMovement()
        {
            movementService.StopMovement();
        }

        public void MoveToZero()
        {
            // The plain double is read as millimetres per minute. For example, 1200 becomes a
            // Speed of 1200 mm/min, which is 20 mm/s.
            var speed = UnitsNet.Speed.FromMillimetersPerMinutes(Speed);
            // The start configuration is read on each call, so a changed configuration is used
            // without rebuilding this view model.
            movementService.MoveTo(startConfigurationService.Current.Location, speed);
        }
    }
}
