/*
 * Application settings read and written whole by GetSettingsCommand and SetSettingsCommand:
 * automatic login switches, device and layout flags, three random interval values, demo mode and a
 * limit on emulated devices.
 */
namespace Bradevik.RemoteControl.Models
{
    public class SettingsRemoteModel
    {
        public bool AutomaticLoginOfBikes { get; set; }
        public bool AutomaticLoginOfHRSensors { get; set; }
        public bool IsWaspUSB { get; set; }
        public bool IsIntensityProfileOnBottom { get; set; }
        public bool IsCompetitionWATT { get; set; }
        public int RandomIntervalZoom { get; set; }
        public int RandomIntervalMap { get; set; }
        public int RandomIntervalGauges { get; set; }
        public bool IsDemoMode { get; set; }
        public int MaximalCountOfEmulatedDevices { get; set; }
    }
}
