/*
 * A route list entry: name, time or distance, date, profile route type and image URL as text, plus
 * a favorite flag.
 */
namespace Bradevik.RemoteControl.Models
{
    public class RouteRemoteModel
    {
        public string Name { get; set; }
        public string TimeOrDistance { get; set; }
        public string TimeAndDate { get; set; }
        public string ProfileRouteType { get; set; }
        public bool IsFavorite { get; set; }
        public string ImageURL { get; set; }
    }
}
