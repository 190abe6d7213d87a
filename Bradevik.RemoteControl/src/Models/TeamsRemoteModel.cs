/*
 * Team layout: a team count and a list of bikes, each with a name, a number and a nullable team
 * number.
 */
using System.Collections.Generic;

namespace Bradevik.RemoteControl.Models
{
    public class TeamBikeRemoteModel
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public int? TeamNumber { get; set; }
    }

    public class TeamsRemoteModel
    {
        public int TeamsCount { get; set; }
        public List<TeamBikeRemoteModel> Bikes { get; set; }
    }
}
