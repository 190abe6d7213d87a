/*
 * Two ring kinds, Power 0 and HeartRate 1.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum RingType
    {
        Power,
        HeartRate
    }
}
