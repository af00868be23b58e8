/*
 * Holds the server's leaderboard definitions as one array, each with an Id, a Name and a filter.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    public class LeaderBoardsDefinitions
    {
        public LeaderBoardDefinition[] Definitions { get; set; }
    }
}
