/*
 * Manual command that carries no data; neither command listener acts on it.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class MovementCommand : ManualCommand
	{
	}
}
