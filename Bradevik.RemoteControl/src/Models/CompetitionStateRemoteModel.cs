/*
 * Snapshot of the competition screen for a remote client: one string per button, the volume as an
 * int, and the elapsed time, the next sprint and the time to finish as strings.
 */
namespace Bradevik.RemoteControl.Models
{
    public class CompetitionStateRemoteModel
    {
        public string StartButtonMode { get; set; }
        public string BtnStart { get; set; }
        public string BtnBack { get; set; }
        public string BtnNext { get; set; }
        public string BtnRace { get; set; }
        public string BtnHCP { get; set; }
        public string BtnTeam { get; set; }
        public string BtnLevelOut { get; set; }
        public string BtnMap { get; set; }
        public string BtnElevationZoom { get; set; }
        public string BtnOnlyGauges { get; set; }
        public string BtnGaugePlusVideo { get; set; }
        public string BtnVideo { get; set; }
        public string BtnStats { get; set; }
        public string BtnSummary { get; set; }
        public string BtnRandom { get; set; }
        /// <summary>
        /// Volume is the only numeric field, and it has the same int form that
        /// CompetitionSetVolumeCommand sends.
        /// </summary>
        public int Volume { get; set; }
        public string ElapsedTime { get; set; }
        public string NextCOMSprint { get; set; }
        public string ToFinish { get; set; }
    }
}
