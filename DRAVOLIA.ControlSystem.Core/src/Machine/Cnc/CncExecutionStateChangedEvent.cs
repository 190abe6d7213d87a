/*
 * Event that CncExecutor dispatches on each execution state transition, carrying the same mutable
 * state object it keeps.
 */
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc
{
	public class CncExecutionStateChangedEvent : EventBase
	{
		public CncProgramExecutionState ProgramExecution { get; }

		public CncExecutionStateChangedEvent(CncProgramExecutionState programExecution)
		{
			ProgramExecution = programExecution;
		}
	}
}
