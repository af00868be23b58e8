using System;

namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// A game the player has played at a facility or site, and when it was last played.
    /// </summary>
    public class LeaderBoardCombination
    {
        public string ActivityType { get; set; }
        public LeaderBoardFacility Facility { get; set; }
        public LeaderBoardFacility Site { get; set; }
        public DateTimeOffset LastTime { get; set; }
    }
}
