/*
 * State of an auto-end popup: whether it is active and its countdown value.
 */
namespace Bradevik.RemoteControl.Models
{
    public class AutoEndPopupRemoteModel
    {
        public bool Active { get; set; }
        public int Countdown { get; set; }
    }
}
