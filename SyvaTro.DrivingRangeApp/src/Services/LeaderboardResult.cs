using System.Collections.Immutable;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// One page of a leaderboard: its rows, the player's own row and the page size asked for. The
    /// default value, with no rows, stands for a failed load.
    /// </summary>
    public readonly record struct LeaderboardResult(IImmutableList<GamesLeaderboardsItemViewModel> Results, GamesLeaderboardsItemViewModel Me, int Take);
}
