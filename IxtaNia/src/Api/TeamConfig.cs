/*
 * Team colour plus an integer list of the team's players.
 */
using System.Xml.Serialization;

namespace IxtaNia.Api
{
    public class TeamConfig
    {
        public TeamColor Color { get; set; }
        public int[] Players { get; set; }
    }
}
