/*
 * Gauge display choices for the top metric, the bottom metric and the ring, all as strings.
 */
namespace Bradevik.RemoteControl.Models
{
    public class GaugeSettingsRemoteModel
    {
        public string TopMetricType { get; set; }
        public string BottomMetricType { get; set; }
        public string RingType { get; set; }
    }
}
