/*
 * Base for the commands that CommandExecutor.ExecuteCommand accepts and dispatches.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public abstract class ManualCommand : MachineCommand
	{
	}
}
