/*
 * A video list entry: name, duration, date, video type, YouTube video and image URL as strings,
 * plus a favorite flag.
 */
namespace Bradevik.RemoteControl.Models
{
    public class VideoRemoteModel
    {
        public string Name { get; set; }
        public string Duration { get; set; }
        public string TimeAndDate { get; set; }
        public string VideoType { get; set; }
        public bool IsFavorite { get; set; }
        public string YouTubeVideo { get; set; }
        public string ImageURL { get; set; }
    }
}
