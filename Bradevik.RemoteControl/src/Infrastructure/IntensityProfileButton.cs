/*
 * Buttons taken by IPClick; the seventeen members are valued 0 to 16, so inserting one shifts
 * every later value.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum IntensityProfileButton
    {
        Start, 
        Pause,
        Back,
        Next,
        ProfileOverview,
        IntervalZoom,
        Stand,
        Seated,
        Sprint,
        TT,
        OnlyGauges,
        GaugePlusVideo,
        Video,
        Stats,
        Random,
        End,
        Script,
    }
}
