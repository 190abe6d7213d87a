/*
 * Shared entry point for manual commands. Each command is wrapped in a MachineCommandEvent and
 * dispatched, so the CNC and manual movement listeners each decide whether to act on it.
 */
using DRAVOLIA.ControlSystem.Core.Event;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export]
	public class CommandExecutor
	{
		public MachineCommandBatch CommandBatch { get; } = new MachineCommandBatch();

		protected readonly IEventDispatcher eventDispatcher;

		[ImportingConstructor]
		public CommandExecutor(IEventDispatcher eventDispatcher)
		{
			this.eventDispatcher = eventDispatcher;
		}

		public void ExecuteCommand(ManualCommand command)
		{
			eventDispatcher.DispatchEvent(new MachineCommandEvent(command));
		}
	}
}
