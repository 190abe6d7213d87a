/*
 * Commands for the intensity profile screen: a button press, a volume change, and closing the
 * script popup.
 */
using Bradevik.RemoteControl.Infrastructure;

namespace Bradevik.RemoteControl.Commands
{
    public class IntensityProfileButtonClickCommand : BaseCommand
    {
        public IntensityProfileButton Button { get; set; }
    }

    public class IntensityProfileSetVolumeCommand : BaseCommand
    {
        public int Volume { get; set; }
    }

    public class IntensityProfileCloseScriptPopupCommand : BaseCommand
    {

    }
}
