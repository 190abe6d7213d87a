using System.ComponentModel.Composition;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.ControlSystem.Core.Properties;

namespace DRAVOLIA.ControlSystem.Core.Cnc {

	/// <summary>
	/// Programs manipulation service
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class CncProgramService {
		private readonly IEventDispatcher eventDispatcher;

		private CncProgram currentProgram;

		/// <summary>
		/// Gets current cnc program.
		/// </summary>
		public CncProgram CurrentProgram {
			get {
				return currentProgram;
			}
			// Every assignment sends an event, even when the same program is set again.
			private set {
				currentProgram = value;

				eventDispatcher.DispatchEvent(new CurrentCncProgramChangedEvent(currentProgram));
			}
		}

		/// <summary>
		/// Instantites new CncProgramService object
		/// </summary>
		/// <param name="eventDispatcher">Event dispatcher to be used.</param>
		[ImportingConstructor]
		public CncProgramService(IEventDispatcher eventDispatcher) {
			this.eventDispatcher = eventDispatcher;
		}

		/// <summary>
		/// Sets current cnc program.
		/// </summary>
		/// <param name="program"></param>
		public void SetCncProgram(CncProgram program) {
			// Requires a non-null program, because Name is read for the log message.
			LoggingUtils.Log(new LogEntry(Severity.Info, LogSource.Application(), string.Format(Messages.CncProgramSetting, program.Name)));
			CurrentProgram = program;
		}
	}
}
