/*
 * A game counts as total when its DistanceType contains "total" in any casing. A null game or type
 * gives false.
 */
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class GameExtensions
    {
        public static bool IsTotalGame(this Game game)
        {
            return game?.DistanceType?.ToLowerInvariant().Contains("total") ?? false;
        }
    }
}
