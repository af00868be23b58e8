namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// Which activities, by type id or tag, a leaderboard ranks.
    /// </summary>
    public class Definition
    {
        public string[] ActivityIds { get; set; }
        public string[] TagIds { get; set; }
        public bool IncludeAnonymous { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
