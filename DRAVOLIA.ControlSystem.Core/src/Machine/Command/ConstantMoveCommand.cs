/*
 * Empty type that carries no data and is not a MachineCommand.
 */
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class ConstantMoveCommand
	{
	}
}
