/*
 * Live state of an external screen, grouping gauge readings, the intensity profile status, the
 * profile's timing position and the FTP result popup. The gauge, profile state and timestamp parts
 * also have their own query commands, so a client can read them together or one at a time.
 */
using System.Collections.Generic;

namespace Bradevik.RemoteControl.Models
{
    public class ExternalScreenStateModel
    {
        public GaugeStateModel GaugesState { get; set; }
        public IntensityProfileStateModel IntensityProfileState { get; set; }
        public IntensityProfileTimestampModel IntensityProfileTimestamp { get; set; }
        public FtpResultPopupModel FtpResultPopup { get; set; }
    }

    public class IntensityProfileStateModel
    {
        public string ActivityStatus { get; set; }
        public string ProfileSwitchState { get; set; }
        public string RidingType { get; set; }
        public bool IsCompleted { get; set; }
        public int SecondsFtp { get; set; }
        public string Text { get; set; }
    }

    public class IntensityProfileTimestampModel
    {
        /// <summary>
        /// DurationLeft and CountdownLeft are whole ints, unlike the double durations in the
        /// configuration model.
        /// </summary>
        public int DurationLeft { get; set; }
        public int CountdownLeft { get; set; }
        public int IntervalId { get; set; }
        public string ActivityInvoked { get; set; }
    }

    public class IntensityProfileZonesModel
    {
        public List<IntensityZone> Zones { get; set; }
    }

    public class GaugeStateModel
    {
        public List<ExternalScreenGaugeState> GaugeStates { get; set; }
    }

    public class FtpResultPopupModel
    {
        public bool Active { get; set; }
        /// <summary>
        /// Each entry pairs a nickname with average watts and FTP, both as text, and a lock flag.
        /// </summary>
        public List<FtpResultModel> FtpResults { get; set; }
    }

    public class FtpResultModel
    {
        public string Nickname { get; set; }
        public string AvgWatt { get; set; }
        public string Ftp { get; set; }
        public bool IsLocked { get; set; }
    }
}
