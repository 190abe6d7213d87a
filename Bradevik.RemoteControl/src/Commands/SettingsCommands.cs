/*
 * Reads the settings model and writes it back whole, using the same SettingsRemoteModel type.
 */
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    public class GetSettingsCommand : BaseDataCommand<SettingsRemoteModel>
    {

    }

    public class SetSettingsCommand : BaseCommand
    {
        public SettingsRemoteModel Settings { get; set; }
    }
}
