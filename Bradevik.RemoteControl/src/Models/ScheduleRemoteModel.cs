/*
 * One schedule entry: a Guid id, instructor, route and route type, video or YouTube video, music,
 * and its timing as a day string, hours and minutes as ints, and a date string.
 */
using System;

namespace Bradevik.RemoteControl.Models
{
    public class ScheduleRemoteModel
    {
        public Guid Id { get; set; }
        public string InstructorName { get; set; }
        public string Route { get; set; }
        public string RouteType { get; set; }
        public string Video { get; set; }
        public string YouTubeVideo { get; set; }
        public string Music { get; set; }
        public string Day { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public string Date { get; set; }
    }
}
