namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// A facility or site that a leaderboard can be limited to.
    /// </summary>
    public class LeaderBoardFacility
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
