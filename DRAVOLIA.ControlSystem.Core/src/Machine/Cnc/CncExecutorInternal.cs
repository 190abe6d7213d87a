using DRAVOLIA.ControlSystem.Core.Cnc;
using DRAVOLIA.ControlSystem.Core.Machine.StartConfig;
using System;
using System.IO;
using System.Text;
using TG.CNC;
using static TG.CNC.ToolChainCore;

namespace DRAVOLIA.ControlSystem.Core.Machine.Cnc
{
	/// <summary>
	/// Calls the ToolChainCore native interface for control core 0.
	/// </summary>
	internal class CncExecutorInternal
	{
		public CncExecutorInternal(ICncFormatter cncFormatter, SharedMemory.Connection connection)
		{
			this.cncFormatter = cncFormatter;
			this.connection = connection;
		}

		private const int CORE = 0;

		protected readonly ICncFormatter cncFormatter;

		private readonly SharedMemory.Connection connection;

		public void StartProgram(CncProgram program, StartConfiguration startConfig)
		{
			//Load machine params
			StrojParametry machineParameters = new StrojParametry();
			// Machine and G-code parameters are sent first, before compiling.
			ToolChainCore_SetMachineParameters(CORE, ref machineParameters);
			//Load Gcode params
			GKodParametry gCodeParameters = new GKodParametry();
			ToolChainCore_SetGCodeParameters(CORE, ref gCodeParameters);

			Compile(program);
			// Assigning a new object stores the start point into shared memory.
			connection.SharedMemory.startConfiguration = new SharedMemory.StartConfiguration
			{
				x = startConfig.Location.X,
				y = startConfig.Location.Y,
				z = startConfig.Location.Z,
				rotDeg = startConfig.Rotation.Degrees
			};
			ToolChainCore_GCodePrefixPostfix(CORE, "", "");
			// The feed is given to the core in millimetres per minute.
			ToolChainCore_SetRelFeed(CORE, program.Config.BasicConfiguration.Speed.MillimetersPerMinutes);
			ToolChainCore_StartCNC(CORE, 0);
		}

		private void Compile(CncProgram program)
		{
			StringBuilder sb = new StringBuilder();
			// The program definition is formatted into text, which is then compiled from memory
			// under the program name.
			cncFormatter.Format(program.Definition, new StringWriter(sb));
			
			ToolChainCore_CompileFromMemory(CORE, program.Name, sb.ToString());
		}

		public TimeSpan CalculateDuration(CncProgram program)
		{
			Compile(program);
			// The core times the compiled program at the feed it holds: give it the program's own.
			ContinueProgram(program);
			return CncManipulation.CalculateDuration(CORE, 0);
		}

		public void StopProgram()
		{
			ToolChainCore_StopCNC(CORE);
		}

		/// <summary>
		/// Pausing holds the feed; continuing gives back the program's feed.
		/// </summary>
		public void PauseProgram()
		{
			ToolChainCore_SetRelFeed(CORE, 0);
		}

		public void ContinueProgram(CncProgram program)
		{
			ToolChainCore_SetRelFeed(CORE, program.Config.BasicConfiguration.Speed.MillimetersPerMinutes);
		}
	}
}
