/*
 * Choices for SetGauge; the nine members are valued 0 to 8 in order.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum GaugeType
    {
        Power,
        Incognito,
        Only,
        ClubDefault,
        HR,
        InnerColor,
        RPM,
        PowerHr,
        BikeNumber
    }
}
