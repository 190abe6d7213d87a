/*
 * Commands for browsing and choosing media per instructor: list instructors, then list, select,
 * favorite or stop music, videos and routes, show or hide booked users, run library updates, and
 * fetch route or video images. Listing and selection commands name an item by the instructor
 * string plus the item's name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    public class GetInstructorsCommand : BaseDataCommand<List<string>>
    {

    }

    public class GetMusicCommand : BaseDataCommand<List<MusicRemoteModel>>
    {
        public string Instructor { get; set; }
    }

    public class GetVideosCommand : BaseDataCommand<List<VideoRemoteModel>>
    {
        public string Instructor { get; set; }
    }

    public class GetRoutesCommand : BaseDataCommand<List<RouteRemoteModel>>
    {
        public string Instructor { get; set; }
    }

    public class SelectMusicCommand : BaseCommand
    {
        public string Instructor { get; set; }
        /// <summary>
        /// Music, videos and routes each use their own name property, while SetFavoriteCommand uses
        /// a generic Name and tells the three apart by its FavoriteType.
        /// </summary>
        public string MusicName { get; set; }
    }

    public class SelectVideoCommand : BaseCommand
    {
        public string Instructor { get; set; }
        public string VideoName { get; set; }
    }

    public class SelectRouteCommand : BaseCommand
    {
        public string Instructor { get; set; }
        public string RouteName { get; set; }
    }

    public class ShowBookedUsersCommand : BaseCommand
    {

    }

    public class HideBookedUsersCommand : BaseCommand
    {

    }

    public class StopMusicCommand : BaseCommand
    {

    }

    public class StopVideoCommand : BaseCommand
    {

    }

    public class StopRouteCommand : BaseCommand
    {

    }

    /// <summary>
    /// None of the four update commands takes parameters, and their data is a plain string rather
    /// than a model.
    /// </summary>
    public class UpdateMusicCommand : BaseDataCommand<string>
    {

    }

    public class UpdateVideosCommand : BaseDataCommand<string>
    {

    }

    public class UpdateRoutesCommand : BaseDataCommand<string>
    {

    }

    public class UpdateAllCommand : BaseDataCommand<string>
    {

    }

    public class SetFavoriteCommand : BaseCommand
    {
        public string Instructor { get; set; }
        public string Name { get; set; }
        public FavoriteType Type { get; set; }
    }

    /// <summary>
    /// Image data comes back as a raw Stream picked by Key, not as a model.
    /// </summary>
    public class GetRouteImageCommand : BaseDataCommand<Stream>
    {
        public String Key { get; set; }
    }
    public class GetVideoImageCommand : BaseDataCommand<Stream>
    {
        public String Key { get; set; }
    }
}
