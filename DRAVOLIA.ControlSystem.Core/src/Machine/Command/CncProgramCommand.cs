/*
 * Wraps one CNC program; this type does not derive from MachineCommand.
 */
using DRAVOLIA.ControlSystem.Core.Cnc;

namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class CncProgramCommand
	{
		public CncProgram CncProgram { get; }

		public CncProgramCommand(CncProgram cncProgram)
		{
			CncProgram = cncProgram;
		}
	}
}
