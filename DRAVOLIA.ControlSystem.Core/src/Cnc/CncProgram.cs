using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.ControlSystem.Core.Cnc.Configuration;

namespace DRAVOLIA.ControlSystem.Core.Cnc {

	/// <summary>
	/// Represents cnc program.
	/// </summary>
	public class CncProgram {
		/// <summary>
		/// Gets a name of cnc program.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets definition of cnc program.
		/// </summary>
		public CncProgramDefinition Definition { get; }


		/// <summary>
		/// Gets configuration of cnc program.
		/// </summary>
		public CncProgramConfiguration Config { get; }

		/// <summary>
		/// Instantiates new <see cref="CncProgram"/> instance.
		/// </summary>
		/// <param name="definition">A cnc program definition (commands).</param>
		/// <param name="name">Name of cnc program.</param>
		/// <param name="config">Calculated properties, bounding box, duration, ...</param>
		public CncProgram(CncProgramDefinition definition, CncProgramConfiguration config, string name) {
			Name = name;
			Definition = definition;
			Config = config;
		}

		/// <summary>
		/// Returns an empty cnc program.
		/// </summary>
		public static CncProgram Empty => new CncProgram(CncProgramDefinition.Empty, CncProgramConfiguration.Empty, null);
	}
}
