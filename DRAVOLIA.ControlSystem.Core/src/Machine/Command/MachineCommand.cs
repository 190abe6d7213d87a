/*
 * Empty root type for the commands carried by MachineCommandEvent; listeners branch on the
 * concrete subtype.
 */
using DRAVOLIA.Geometry;

namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public abstract class MachineCommand
	{
	}
}
