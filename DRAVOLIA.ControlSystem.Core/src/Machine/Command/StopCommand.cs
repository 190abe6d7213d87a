/*
 * Manual command that stops both CNC execution and manual movement.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class StopCommand : ManualCommand
	{
	}
}
