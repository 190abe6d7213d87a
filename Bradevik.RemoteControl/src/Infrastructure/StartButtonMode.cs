/*
 * Two start-button modes, Play 0 and Pause 1.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum StartButtonMode
    {
        Play,
        Pause
    }
}
