/*
 * Configuration of an external screen: its gauge layout and settings, its intensity profile, where
 * that profile sits on the screen, and a list of zones. The profile nests interval groups, each
 * split into sub-intervals with From and To values, and adds timed view events with text.
 */
using System.Collections.Generic;

namespace Bradevik.RemoteControl.Models
{
    public class ExternalScreenConfigurationModel
    {
        public GaugeConfigurationModel GaugeConfiguration { get; set; }
        public IntensityProfileConfigurationModel IntensityProfileConfiguration { get; set; }
        public string IntensityProfileScreenPosition { get; set; }
        /// <summary>
        /// Zones appear both here and inside IntensityProfileConfiguration.Zones, as lists of the
        /// same IntensityZone type.
        /// </summary>
        public List<IntensityZone> IntensityZones { get; set; }
    }

    public class IntensityProfileConfigurationModel
    {
        public string Name { get; set; }
        public double Countdown { get; set; }
        public double TotalDuration { get; set; }
        public bool IsPowerScale { get; set; }
        public List<IntensityZone> Zones { get; set; }
        public List<IntensityIntervalGroup> Intervals { get; set; }
        public List<IntensityEvent> ViewEvents { get; set; }
    }

    public class IntensityZone
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int Value { get; set; }
    }

    public class IntensityIntervalGroup
    {
        /// <summary>
        /// This is stored as a plain value; nothing here ties it to the sum of the SubIntervals
        /// durations.
        /// </summary>
        public double TotalDuration { get; set; }
        public List<IntensityInterval> SubIntervals { get; set; }
    }

    public class IntensityEvent
    {
        public double Time { get; set; }
        public string View { get; set; }
        public string Position { get; set; }
        public string Text { get; set; }
    }

    public class IntensityInterval
    {
        public double Duration { get; set; }
        public double From { get; set; }
        public double To { get; set; }
    }

    public class GaugeConfigurationModel
    {
        public ExternalScreenGageType GaugeType { get; set; }
        public bool IsSpecialLayout { get; set; }
        public List<GaugeSetting> GaugeSettings { get; set; }
    }
}
