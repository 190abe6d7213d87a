/*
 * Command classes for connecting, disconnecting, reading the current, intensity profile and
 * competition state, and reading or changing which users are hidden or shown. Each class carries
 * only its request parameters.
 */
using System.Collections.Generic;
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    public class ConnectCommand : BaseCommand
    {
    }

    public class DisconectCommand : BaseCommand
    {
    }

    public class GetCurrentStateCommand : BaseDataCommand<CurrentStateRemoteModel>
    {
    }

    public class GetIntensityProfileStateCommand : BaseDataCommand<IntensityProfileStateRemoteModel>
    {

    }

    public class GetCompetitionStateCommand : BaseDataCommand<CompetitionStateRemoteModel>
    {

    }

    public class GetHideShowUsersCommand : BaseDataCommand<List<HideShowRemoteUserModel>>
    {

    }

    public class SetHideShowUserCommand : BaseCommand
    {
        public HideShowRemoteUserModel User { get; set; }
    }

    public class SetHideShowUsersCommand : BaseCommand
    {
        /// <summary>
        /// This is one flag for the whole list, while SetHideShowUserCommand sends a single user
        /// record.
        /// </summary>
        public bool IsActive { get; set; }
    }
}
