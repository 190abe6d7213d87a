/*
 * Shows the elapsed time of a running CNC program. It is visible only while the machine state is
 * CncProgram. Entering that state takes the executor's current ProgramExecution, resets Duration
 * to zero and starts a one-second timer that copies TimeElapsed into Duration. Any other state
 * stops the timer and collapses the view, and Duration keeps its last value.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine;
using DRAVOLIA.ControlSystem.Core.Machine.Cnc;
using DRAVOLIA.ControlSystem.GUI.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Cnc
{
    [Export]
    public class ProgramProgressViewModel : NotifyStorage
    {
        protected readonly DelegateEventListener<MachineStateChangedEvent> eventListener;
        protected readonly ICncExecutor cncExecutor;

        public Visibility Visibility
        {
            get { return Get<Visibility>(); }
            set { Set(value); }
        }

        public TimeSpan? Duration
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }

        protected CncProgramExecutionState executionState;
        /// <summary>
        /// A DispatcherTimer raises Tick on its dispatcher's thread, so Duration changes there.
        /// </summary>
        private DispatcherTimer updateTimer = new DispatcherTimer();

        [ImportingConstructor]
        public ProgramProgressViewModel(IEventDispatcher eventDispatcher,
            ICncExecutor cncExecutor)
        {
            this.cncExecutor = cncExecutor;

            Visibility = Visibility.Collapsed;
            eventListener = new DelegateEventListener<MachineStateChangedEvent>(eventDispatcher, MachineStateChanged);

            updateTimer.Interval = TimeSpan.FromMilliseconds(1000);
            // With no execution captured, a tick sets Duration to null.
            updateTimer.Tick += (sender, args) => Duration = executionState?.TimeElapsed;
        }

        private void MachineStateChanged(MachineStateChangedEvent ev)
        {
            var isExecuting = ev.MachineState == MachineState.CncProgram;
            Visibility = isExecuting ? Visibility.Visible : Visibility.Collapsed;

            if (isExecuting)
            {
                executionState = cncExecutor.ProgramExecution;
                // Reset to zero so the previous run's time is not shown until the first tick, one
                // second later.
                Duration = TimeSpan.Zero;
                updateTimer.Start();
            }
            else
            {
                updateTimer.Stop();
            }
        }
    }
}
