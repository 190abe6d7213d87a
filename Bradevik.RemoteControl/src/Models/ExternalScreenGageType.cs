/*
 * Gauge choices carrying Description text for display. The order differs from GaugeType, so Power
 * is 1 here but 0 there, and InnerColor is absent.
 */
using System.ComponentModel;

namespace Bradevik.RemoteControl.Models
{
    public enum ExternalScreenGageType
    {
        [Description("Club default")]
        ClubDefault,
        [Description("Power")]
        Power,
        [Description("Incognito")]
        Incognito,
        [Description("% only")]
        Only,
        [Description("HR")]
        HR,
        [Description("RPM")]
        RPM,
        [Description("Power + HR")]
        PowerHr,
        [Description("Bike number")]
        BikeNumber
    }
}
