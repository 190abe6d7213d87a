using DRAVOLIA.ControlSystem.Core.Event;

namespace DRAVOLIA.ControlSystem.Core.Cnc {

	/// <summary>
	/// Event fired when a new cnc program is set to be currently executed.
	/// </summary>
	public class CurrentCncProgramChangedEvent : EventBase {

		/// <summary>
		/// Gets a program currently executed.
		/// </summary>
		public CncProgram CurrentProgram { get; }

		/// <summary>
		/// Instantites new <see cref="CurrentCncProgramChangedEvent"/> instance.
		/// </summary>
		/// <param name="program"></param>
		public CurrentCncProgramChangedEvent(CncProgram program) {
			CurrentProgram = program;
		}
	}
}
