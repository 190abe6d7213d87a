/*
 * Event carrying the new machine state; Machine dispatches it only when the state actually
 * changes.
 */
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	public class MachineStateChangedEvent : EventBase
    {
		public MachineState MachineState { get; }

        public MachineStateChangedEvent(MachineState state)
		{
			this.MachineState = state;
		}
    }
}
