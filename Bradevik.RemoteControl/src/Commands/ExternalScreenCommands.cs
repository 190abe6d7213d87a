/*
 * Commands that query external screens and what they show: the list of screen ids, a screen's
 * configuration and state, intensity profile data and gauge data, plus two commands that report
 * popup clicks. Only the three per-screen queries carry an Id, and the rest take no parameters.
 */
using System.Collections.Generic;
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    /// <summary>
    /// The list holds ints, the same type as the Id carried by the per-screen commands below.
    /// </summary>
    public class GetExternalScreensCommand : BaseDataCommand<List<int>>
    {
        
    }

    /// <summary>
    /// Its result, ExternalCurrentStateRemoteModel, bundles the result types of the next two
    /// commands as Config and State.
    /// </summary>
    public class GetCurrentExternalStateCommand : BaseDataCommand<ExternalCurrentStateRemoteModel>
    {
        public int Id { get; set; }
    }

    public class GetExternalScreenConfigurationCommand : BaseDataCommand<ExternalScreenConfigurationModel>
    {
        public int Id { get; set; }
    }

    public class GetExternalSreenStateCommand : BaseDataCommand<ExternalScreenStateModel>
    {
        public int Id { get; set; }
    }

    public class GetIntensityProfileConfigurationCommand : BaseDataCommand<IntensityProfileConfigurationModel>
    {

    }

    public class GetExternalIntensityProfileStateCommand : BaseDataCommand<IntensityProfileStateModel>
    {

    }

    public class GetIntensityProfileZonesCommand : BaseDataCommand<IntensityProfileZonesModel> { }

    public class GetIntensityZonesDescriptionsCommand : BaseDataCommand<List<string>>
    {

    }

    public class GetIntensityProfileTimestampCommand : BaseDataCommand<IntensityProfileTimestampModel>
    {

    }

    public class GetGaugeConfigurationCommand : BaseDataCommand<GaugeConfigurationModel>
    {

    }

    public class GetGaugeStateCommand : BaseDataCommand<GaugeStateModel>
    {

    }

    public class GetGaugeTypeCommand : BaseDataCommand<ExternalScreenGageType>
    {

    }

    public class GetGaugeSettingCommand : BaseDataCommand<List<GaugeSetting>>
    {

    }

    public class AutoEndYesClickedCommand : BaseCommand
    {

    }
    public class VideoFailPopupClickCommand : BaseCommand
    {

    }
}
