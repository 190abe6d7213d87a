/*
 * Commands for the competition screen: pressing a button, setting the volume and the HCP mode, and
 * reading or replacing the team layout, which both use the same TeamsRemoteModel.
 */
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    public class CompetitionButtonClickCommand : BaseCommand
    {
        public CompetitionButton Button { get; set; }
    }

    public class CompetitionSetVolumeCommand : BaseCommand
    {
        public int Volume { get; set; }
    }

    public class CompetitionSetHCPModeCommand : BaseCommand
    {
        public int FTP { get; set; }
    }

    public class CompetitionGetTeamsCommand : BaseDataCommand<TeamsRemoteModel>
    {

    }

    public class CompetitionSetTeamsCommand : BaseCommand
    {
        public TeamsRemoteModel Teams { get; set; }
    }
}
