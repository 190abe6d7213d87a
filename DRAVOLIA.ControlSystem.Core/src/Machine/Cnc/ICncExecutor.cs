using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc {
	
	/// <summary>
	/// Provides abstraction of classes accepting
	/// cnc programs to execute.
	/// </summary>
	public interface ICncExecutor : IMachinePart {

		/// <summary>
		/// Gets current cnc program execution state.
		/// </summary>
		CncProgramExecutionState ProgramExecution { get; }

		/// <summary>
		/// Executes a cnc program on a machine.
		/// </summary>
		/// <param name="cncProgram"></param>
		/// <param name="startConfiguration"></param>
		void ExecuteCncProgram(CncProgram cncProgram, StartConfiguration startConfiguration);

		/// <summary>
		/// Calculates duration of program execution.
		/// </summary>
		/// <param name="cncProgram"></param>
		/// <returns></returns>
		System.TimeSpan CalculateDuration(CncProgram cncProgram);

		/// <summary>
		/// Stops the cnc program execution.
		/// </summary>
		void Stop();

		/// <summary>
		/// Pauses the cnc program execution.
		/// </summary>
		void Pause();

		/// <summary>
		/// Continues after execution pause (<see cref="Pause"/>).
		/// </summary>
		void Continue();
	}
}
