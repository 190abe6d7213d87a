/*
 * Pairs one external screen's configuration with its current state in a single result.
 */
namespace Bradevik.RemoteControl.Models
{
    public class ExternalCurrentStateRemoteModel
    {
        public ExternalScreenConfigurationModel Config { get; set; }
        public ExternalScreenStateModel State { get; set; }
    }
}
