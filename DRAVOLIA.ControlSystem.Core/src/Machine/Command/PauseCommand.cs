/*
 * Manual command that holds the CNC feed while a program is executing.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class PauseCommand : ManualCommand
	{
	}
}
