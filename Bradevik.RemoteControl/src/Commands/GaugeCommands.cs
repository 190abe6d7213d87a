/*
 * Commands to pick a gauge, read the current gauge back as a string, and read the gauge metric and
 * ring settings.
 */
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    public class SetGaugeCommand : BaseCommand
    {
        public GaugeType Gauge { get; set; }
    }

    public class GetGaugeCommand : BaseDataCommand<string>
    {
    }

    public class GetGaugeSettingsCommand : BaseDataCommand<GaugeSettingsRemoteModel>
    {

    }
}
