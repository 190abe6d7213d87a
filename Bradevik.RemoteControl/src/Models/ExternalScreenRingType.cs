/*
 * Same names and order as RingType, so the values 0 and 1 match between the two.
 */
using System.ComponentModel;

namespace Bradevik.RemoteControl.Models
{
    public enum ExternalScreenRingType
    {
        [Description("Power")]
        Power,
        [Description("HeartRate")]
        HeartRate
    }
}
