/*
 * Buttons taken by COClick; the sixteen members count from 0, so reordering changes which number
 * maps to which button.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum CompetitionButton
    {
        Start,
        Pause,
        Next,
        Race, 
        LevelOut, 
        Map,
        ElevationZoom,
        OnlyGauges, 
        GaugePlusVideo,
        Video, 
        Stats, 
        Summary, 
        Random,
        End, 
        PopupEnd,
        PopupCancel,
    }
}
