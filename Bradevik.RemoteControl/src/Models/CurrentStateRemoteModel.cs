namespace Bradevik.RemoteControl.Models
{
    /// <summary>
    /// Everything the remote app shows at once: both screens' states, the gauge and the auto-end
    /// popup.
    /// </summary>
    public class CurrentStateRemoteModel
    {
        public IntensityProfileStateRemoteModel IntensityProfileState { get; set; }
        public CompetitionStateRemoteModel CompetitionState { get; set; }
        public string Gauge { get; set; }
        public GaugeSettingsRemoteModel GaugeSettings { get; set; }
        public AutoEndPopupRemoteModel AutoEndPopup { get; set; }
    }

    /// <summary>
    /// Intensity profile screen snapshot, one text state per IntensityProfileButton that has one.
    /// </summary>
    public class IntensityProfileStateRemoteModel
    {
        public string StartButtonMode { get; set; }
        public string BtnStart { get; set; }
        public string BtnBack { get; set; }
        public string BtnNext { get; set; }
        public string BtnProfileOverview { get; set; }
        public string BtnIntervalZoom { get; set; }
        public string BtnStand { get; set; }
        public string BtnSeated { get; set; }
        public string BtnSprint { get; set; }
        public string BtnTT { get; set; }
        public string BtnOnlyGauges { get; set; }
        public string BtnGaugePlusVideo { get; set; }
        public string BtnVideo { get; set; }
        public string BtnStats { get; set; }
        public string BtnRandom { get; set; }
        public string BtnScript { get; set; }
        public int Volume { get; set; }
        public string ElapsedTime { get; set; }
        public string ToFinish { get; set; }
    }
}
