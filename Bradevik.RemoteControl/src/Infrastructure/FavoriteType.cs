/*
 * Kind of item SetFavorite targets: Music 0, Video 1, Route 2.
 */
namespace Bradevik.RemoteControl.Infrastructure
{
    public enum FavoriteType
    {
        Music,
        Video,
        Route
    }
}
