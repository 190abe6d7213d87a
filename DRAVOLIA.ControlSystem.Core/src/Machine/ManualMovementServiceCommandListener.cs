/*
 * Stops any manual movement when a StopCommand is dispatched. The same command also reaches
 * CncCommandListener, so Stop halts both kinds of motion.
 */
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Machine.Command;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	[AutoCreate]
	public class ManualMovementServiceCommandListener : EventListenerBase<MachineCommandEvent>
	{
		protected readonly IManualMovementService movementService;

		[ImportingConstructor]
		public ManualMovementServiceCommandListener(IEventDispatcher eventDispatcher, IManualMovementService movementService) : base(eventDispatcher)
		{
			this.movementService = movementService;
		}

		protected override void OnEventInternal(MachineCommandEvent ev)
		{
			MachineCommand command = ev.Command;
			// Every other command is ignored here.
			if(command is StopCommand)
			{
				movementService.StopMovement();
			}
		}
	}
}
