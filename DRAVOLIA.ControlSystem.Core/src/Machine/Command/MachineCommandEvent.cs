/*
 * Event carrying one machine command; listeners act on its concrete type.
 */
using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class MachineCommandEvent : EventBase
	{
		public MachineCommand Command { get; }

		public MachineCommandEvent(MachineCommand command)
		{
			this.Command = command;
		}
	}
}
