/*
 * A music list entry: name, duration and date as text, and a favorite flag.
 */
namespace Bradevik.RemoteControl.Models
{
    public class MusicRemoteModel
    {
        public string Name { get; set; }
        public string Duration { get; set; }
        public string TimeAndDate { get; set; }
        public bool IsFavorite { get; set; }
    }
}
