/*
 * Declares a command that adds nothing to its base class.
 */
namespace Bradevik.RemoteControl.Commands
{
    public class ReleaseBikesCommand : Infrastructure.BaseCommand
    {
        /// <summary>
        /// Runs only the base constructor.
        /// </summary>
        public ReleaseBikesCommand()
        {
        }
    }
}
