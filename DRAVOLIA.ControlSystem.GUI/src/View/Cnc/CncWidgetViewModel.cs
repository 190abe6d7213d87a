/*
 * Drives the CNC control buttons from three dispatched events: the current program, the machine
 * state and the execution state. Each handler stores its part and then calls RecalculateButtons,
 * which derives the Load, Configuration, Start and Pause flags from those stored values. A program
 * change also refreshes the name, the loaded flag and the expected duration from the executor.
 * Start sends ContinueCommand when paused and StartCommand otherwise. Pause always sends
 * PauseCommand, and both go through CommandExecutor.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.Cnc;
using DRAVOLIA.ControlSystem.Core.Machine.Command;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    [Export]
    public class CncWidgetViewModel : NotifyStorage
    {
        protected readonly IEventDispatcher eventDispatcher;
        protected readonly ICncExecutor cncExecutor;
        protected readonly CommandExecutor commandExecutor;

        /// <summary>
        /// Each listener is built with the dispatcher and a handler method, and the fields keep
        /// them referenced by the view model.
        /// </summary>
        protected readonly DelegateEventListener<CurrentCncProgramChangedEvent> currentProgramChanged;
        protected readonly DelegateEventListener<MachineStateChangedEvent> machineStateChanged;
        protected readonly DelegateEventListener<CncExecutionStateChangedEvent> executionStateChanged;

        /// <summary>
        /// Assumed idle until the first MachineStateChangedEvent arrives.
        /// </summary>
        private MachineState state = MachineState.Idle;

        /// <summary>
        /// Gets or sets whether the pause button is enabled.
        /// </summary>
        public bool PauseEnabled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets or sets whether the start button is enabled.
        /// </summary>
        public bool StartEnabled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets or sets whether the configuration button is enabled.
        /// </summary>
        public bool ConfigurationEnabled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// True only while the machine state is Idle.
        /// </summary>
        public bool LoadEnabled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Current program name.
        /// </summary>
        public string ProgramName
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Current program is loaded.
        /// </summary>
        public bool IsProgramLoaded
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Starts as Idle and follows CncExecutionStateChangedEvent. It also chooses between
        /// Continue and Start when Start is pressed.
        /// </summary>
        public CncProgramExecutionState.ExecutionState ExecutionState
        {
            get { return Get<CncProgramExecutionState.ExecutionState>(); }
            private set { Set(value); }
        }
        
        public ICommand Start { get; }
        
        public ICommand Pause { get; }

        private void ExecutionStateChanged(CncExecutionStateChangedEvent ev)
        {
            // A missing execution is treated as Idle, which enables Start only while the
            // machine is idle.
            ExecutionState = ev.ProgramExecution?.CurrentState ?? CncProgramExecutionState.ExecutionState.Idle;
            RecalculateButtons();
        }

        /// <summary>
        /// Recomputed by the executor on every current-program change.
        /// </summary>
        public TimeSpan? ProgramDuration
        {
            get { return Get<TimeSpan?>(); }
            protected set { Set(value); }
        }

        [ImportingConstructor]
        public CncWidgetViewModel(IEventDispatcher eventDispatcher,
            ICncExecutor cncExecutor,
            CommandExecutor commandExecutor)
        {
            this.eventDispatcher = eventDispatcher;
            this.cncExecutor = cncExecutor;
            this.commandExecutor = commandExecutor;

            // Set before the listeners and the first RecalculateButtons, so the initial flags see
            // Idle.
            ExecutionState = CncProgramExecutionState.ExecutionState.Idle;

            Start = new SimpleCommand(o => StartProgram());
            Pause = new SimpleCommand(o => PauseProgram());

            currentProgramChanged = new DelegateEventListener<CurrentCncProgramChangedEvent>(eventDispatcher, CurrentProgramChanged);
            machineStateChanged = new DelegateEventListener<MachineStateChangedEvent>(eventDispatcher, MachineStateChanged);
            executionStateChanged = new DelegateEventListener<CncExecutionStateChangedEvent>(eventDispatcher, ExecutionStateChanged);

            // With no program loaded yet, Start, Pause and Configuration come out false, and Load
            // true because the state starts Idle.
            RecalculateButtons();
        }

        private void MachineStateChanged(MachineStateChangedEvent ev)
        {
            state = ev.MachineState;
            RecalculateButtons();
        }

        private void StartProgram()
        {
            // A paused program is resumed instead of started again.
            if (ExecutionState == CncProgramExecutionState.ExecutionState.Paused)
                commandExecutor.ExecuteCommand(new ContinueCommand());
            else
                commandExecutor.ExecuteCommand(new StartCommand());
        }

        private void PauseProgram()
        {
            commandExecutor.ExecuteCommand(new PauseCommand());
        }

        private void CurrentProgramChanged(CurrentCncProgramChangedEvent ev)
        {
            ProgramName = ev.CurrentProgram?.Name;
            IsProgramLoaded = (ev.CurrentProgram != null);

            ProgramDuration = cncExecutor.CalculateDuration(ev.CurrentProgram);

            RecalculateButtons();
        }

        /// <summary>
        /// Branch order matters. A missing program or manual movement disables both buttons first.
        /// Idle then enables Start whatever the execution state is. Only after that do Paused
        /// and Executing decide. Any other execution state leaves both flags unchanged.
        /// </summary>
        private void RecalculateButtons()
        {
			// Example: program loaded, machine in CncProgram, execution Paused gives Load false,
			// Configuration false, Start true, Pause false. The same with Executing gives Start
			// false and Pause true.
			LoadEnabled = state == MachineState.Idle;
			ConfigurationEnabled = state == MachineState.Idle && IsProgramLoaded;

			if (!IsProgramLoaded || state == MachineState.Manual)
			{
				PauseEnabled = false;
				StartEnabled = false;
			}
			else if (state == MachineState.Idle)
            {
                PauseEnabled = false;
                StartEnabled = true;
            }
            else if (ExecutionState == CncProgramExecutionState.ExecutionState.Paused)
            {
                PauseEnabled = false;
                StartEnabled = true;
            }
            else if (ExecutionState == CncProgramExecutionState.ExecutionState.Executing)
			{
				PauseEnabled = true;
                StartEnabled = false;
            }
        }
    }
}
