namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// One leaderboard row; tied players share a Position and get a "T" label such as "T6".
    /// </summary>
    public class Value
    {
        public string Id { get; set; }
        public Player Player { get; set; }
        public long Position { get; set; }
        public string PositionLabel { get; set; }
        public double Value1 { get; set; }
        public double Value2 { get; set; }
    }
}
