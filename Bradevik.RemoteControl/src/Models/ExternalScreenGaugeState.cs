/*
 * Current readings of one gauge: an ID and name, a primary metric typed by ExternalScreenRingType,
 * and main, top and bottom metrics, each given as a type string and a value string.
 */
namespace Bradevik.RemoteControl.Models
{
    public class ExternalScreenGaugeState
    {
        public string ID { get; set; }
        public ExternalScreenRingType PrimaryMetricType { get; set; }
        public string PrimaryMetricValue { get; set; }
        public string MainMetricType { get; set; }
        public string MainMetricValue { get; set; }
        public string TopMetricType { get; set; }
        public string TopMetricValue { get; set; }
        public string BottomMetricType { get; set; }
        public string BottomMetricValue { get; set; }
        public string Name { get; set; }
    }
}
