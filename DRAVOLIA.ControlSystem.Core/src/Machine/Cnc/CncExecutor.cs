/*
 * Runs one CNC program at a time and keeps the Machine state in step with it. ExecuteCncProgram,
 * Stop, Pause and Continue first check the current execution state, then send the matching call to
 * CncExecutorInternal, then move the state through SetExecutionState. SetExecutionState publishes
 * a CncExecutionStateChangedEvent and sets the Machine to CncProgram or Idle. A new execution
 * state object is created for each start, and it is dropped when the current program changes while
 * idle.
 */
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;
using System;
using System.ComponentModel.Composition;
using TG.CNC;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(ICncExecutor))]
	public class CncExecutor : ICncExecutor
	{
		private const double TICK_MS = 16;

		public CncProgramExecutionState ProgramExecution { get; private set; }

		/// <summary>
		/// A missing execution state counts as Idle, so Stop, Pause and Continue are no-ops before
		/// the first start or after the program changes.
		/// </summary>
		private CncProgramExecutionState.ExecutionState ExecutionState => ProgramExecution?.CurrentState ?? CncProgramExecutionState.ExecutionState.Idle;

		protected readonly Machine machine;
		protected readonly IEventDispatcher eventDispatcher;

		private DelegateEventListener<CurrentCncProgramChangedEvent> programChangedListener;
		private readonly CncExecutorInternal executor;

		[ImportingConstructor]
		public CncExecutor(Machine machine, IEventDispatcher eventDispatcher, ICncFormatter cncFormatter, SharedMemory.Connection connection)
		{
			this.machine = machine;
			this.eventDispatcher = eventDispatcher;
			// Changing the current program discards the previous execution state once it is idle; a
			// running or paused one is kept to be stopped.
			programChangedListener = new DelegateEventListener<CurrentCncProgramChangedEvent>(eventDispatcher, _ => {
				if(ExecutionState == CncProgramExecutionState.ExecutionState.Idle) ProgramExecution = null;
			});
			executor = new CncExecutorInternal(cncFormatter, connection);
		}

		public void ExecuteCncProgram(CncProgram cncProgram, StartConfiguration startConfiguration)
		{
			// A start is refused unless the machine is Idle (for example, not during a manual
			// movement) and any previous run has returned to Idle.
			if(machine.CurrentState != MachineState.Idle)
				return;

			if(ProgramExecution != null && ProgramExecution.CurrentState != CncProgramExecutionState.ExecutionState.Idle)
				return;

			executor.StartProgram(cncProgram, startConfiguration);
			// The state object is created after the core has started and before SetExecutionState,
			// which dereferences it.
			ProgramExecution = new CncProgramExecutionState(cncProgram, startConfiguration);
			SetExecutionState(CncProgramExecutionState.ExecutionState.Executing);
		}

		public TimeSpan CalculateDuration(CncProgram cncProgram)
		{
			return executor.CalculateDuration(cncProgram);
		}

		public void Stop()
		{
			if(ExecutionState == CncProgramExecutionState.ExecutionState.Idle)
				return;

			executor.StopProgram();
			SetExecutionState(CncProgramExecutionState.ExecutionState.Idle);
		}

		public void Pause()
		{
			if(ExecutionState != CncProgramExecutionState.ExecutionState.Executing)
				return;

			executor.PauseProgram();
			SetExecutionState(CncProgramExecutionState.ExecutionState.Paused);
		}

		public void Continue()
		{
			if(ExecutionState != CncProgramExecutionState.ExecutionState.Paused)
				return;

			// The feed is restored from the program saved in the execution state, which is the
			// program that was started.
			executor.ContinueProgram(ProgramExecution.CncProgram);
			SetExecutionState(CncProgramExecutionState.ExecutionState.Executing);
		}

		private void OnFinish()
		{
			SetExecutionState(CncProgramExecutionState.ExecutionState.Idle);
		}

		private void SetExecutionState(CncProgramExecutionState.ExecutionState state)
		{
			// Each transition is announced, and the machine is set CncProgram for Executing or
			// Paused and Idle for Idle.
			ProgramExecution.CurrentState = state;
			eventDispatcher.DispatchEvent(new CncExecutionStateChangedEvent(ProgramExecution));
			machine.CurrentState = ProgramExecution.CurrentState == CncProgramExecutionState.ExecutionState.Idle ? MachineState.Idle : MachineState.CncProgram;
		}
	}
}
