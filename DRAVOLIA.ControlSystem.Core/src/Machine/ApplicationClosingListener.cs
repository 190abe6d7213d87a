/*
 * Vetoes application shutdown while the machine is busy. On each PreviewApplicationClosingEvent it
 * checks the shared Machine state, and unless that state is Idle it cancels the close and shows
 * the user a warning.
 */
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Messaging;
using DRAVOLIA.ControlSystem.Core.Properties;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Machine
{
	[AutoCreate]
	internal class ApplicationClosingListener : EventListenerBase<PreviewApplicationClosingEvent>
	{
		protected readonly Machine machine;

		[ImportingConstructor]
		public ApplicationClosingListener(IEventDispatcher eventDispatcher, Machine machine) : base(eventDispatcher)
		{
			this.machine = machine;
		}

		protected override void OnEventInternal(PreviewApplicationClosingEvent ev)
		{
			// Any state other than Idle blocks the close, whether a CNC program or a manual
			// movement is running.
			if(machine.CurrentState != MachineState.Idle)
			{
				ev.Cancel();
				UserMessage message = new UserMessage(Severity.Warning, Messages.ApplicationCloseCanceled);
				MessagingUtils.ShowMessage(message);
			}
		}
	}
}
