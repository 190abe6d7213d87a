/*
 * Manual command that runs the current CNC program with the current start configuration.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class StartCommand : ManualCommand
	{
	}
}
