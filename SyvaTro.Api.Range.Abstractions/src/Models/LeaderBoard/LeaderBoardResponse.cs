namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// One page of a leaderboard plus the asking player's own entry, which may be off the page.
    /// </summary>
    public class LeaderBoardResponse
    {
        public LeaderBoardQuery Query { get; set; }
        public Value Me { get; set; }
        public Value[] Results { get; set; }
    }
}
