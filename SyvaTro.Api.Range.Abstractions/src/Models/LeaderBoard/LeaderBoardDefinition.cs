namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// A leaderboard the server keeps; its Id is the DefinitionId of a query.
    /// </summary>
    public class LeaderBoardDefinition
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Definition Definition { get; set; }
    }
}
