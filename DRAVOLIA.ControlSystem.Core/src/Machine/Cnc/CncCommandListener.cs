/*
 * Turns dispatched manual commands into calls on the CNC executor. Start runs the current program
 * with the current start configuration, while Stop, Pause and Continue are passed straight
 * through. The executor then decides whether each call fits its present execution state.
 */
using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.ControlSystem.Core.Machine.Command;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc
{
	[AutoCreate]
	public class CncCommandListener : EventListenerBase<MachineCommandEvent>
	{
		protected readonly ICncExecutor cncExecutor;

		[ImportingConstructor]
		public CncCommandListener(IEventDispatcher eventDispatcher, ICncExecutor cncExecutor) : base(eventDispatcher)
		{
			this.cncExecutor = cncExecutor;
		}

		protected override void OnEventInternal(MachineCommandEvent ev)
		{
			MachineCommand command = ev.Command;
			if(command is StartCommand)
			{
				// Both services are looked up in the container on each Start, so whatever program
				// and configuration are current at that moment are used.
				var container = ContainerService.Container;
				StartConfig.ICurrentStartConfigurationService currentStartConfigurationService = container.GetExportedValue<StartConfig.ICurrentStartConfigurationService>();
				CncProgramService cncProgramService = container.GetExportedValue<CncProgramService>();

				// With no program selected, Start does nothing.
				if(cncProgramService.CurrentProgram == null)
					return;

				cncExecutor.ExecuteCncProgram(cncProgramService.CurrentProgram, currentStartConfigurationService.Current);
			}
			if(command is StopCommand)
			{
				cncExecutor.Stop();
			}
			if(command is PauseCommand)
			{
				cncExecutor.Pause();
			}
			if(command is ContinueCommand)
			{
				cncExecutor.Continue();
			}
		}
	}
}
