/*
 * Manual command that resumes a paused CNC program through CncCommandListener.
 */
namespace DRAVOLIA.ControlSystem.Core.Machine.Command
{
	public class ContinueCommand : ManualCommand
	{
	}
}
