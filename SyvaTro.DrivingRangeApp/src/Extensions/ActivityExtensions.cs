/*
 * Builds leaderboard lists for an activity in two ways. One walks the supplied entries, finds the
 * activity player whose OldPlayerId equals each entry's player id, and overwrites that entry's
 * player fields in place. The other walks a gql activity's own leaderboard records, checks each
 * against the activity's old player id, and maps every record through
 * RangeLeaderboardToLeaderboardMapper. Both return a new list in input order, holding the same
 * entry objects that were passed in or mapped.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models.Activity;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    /// <summary>
    /// The gql leaderboard provides an updated id, sessionId and nickname for players if they are dropped-in.
    /// </summary>
    public static class ActivityExtensions
    {
        public static IEnumerable<ActivityDataLeaderBoard> GetPatchedLeaderboard(this Activity activity, IEnumerable<ActivityDataLeaderBoard> leaderboards)
        {
            List<ActivityDataLeaderBoard> newLeaderboards = new List<ActivityDataLeaderBoard>();

            List<ActivityPlayer> currentPlayers = activity.Players;

            foreach (ActivityDataLeaderBoard leaderboard in leaderboards)
            {
                // If several players share an OldPlayerId, the first one wins. Entries with no
                // match are kept unchanged: an entry for player 7 is patched only when some
                // activity player has OldPlayerId 7.
                ActivityPlayer apCurrentPlayer = currentPlayers.FirstOrDefault(ap => ap.OldPlayerId == leaderboard.Player.Id);

                if (apCurrentPlayer != null)
                {
                    // These writes change the caller's own entry objects, so the input sequence
                    // sees the new values too.
                    leaderboard.Player.SessionId = apCurrentPlayer.SessionId;
                    leaderboard.Player.Id = apCurrentPlayer.Id;
                    leaderboard.Player.Nickname = apCurrentPlayer.Nickname;
                }

                newLeaderboards.Add(leaderboard);
            }

            return newLeaderboards;
        }

        public static List<ActivityDataLeaderBoard> GetPatchedLeaderboard(this RangeGameActivity activity)
        {
            List<ActivityDataLeaderBoard> returnList = new List<ActivityDataLeaderBoard>();
            IEnumerable<LeaderboardPlayer> players = activity.leaderboard.Select(leaderboard => leaderboard.player).ToList();
            foreach (RangeLeaderboardRecord leaderboard in activity.leaderboard)
            {
                LeaderboardPlayer player = players.FirstOrDefault(player => player.id == activity.oldPlayerId);

                // Only the record that holds the old player id takes the patch; every other record
                // keeps its own player.
                if (player != null && leaderboard.player.id == player.id)
                {
                    leaderboard.player.id = player.id;
                    leaderboard.player.sessionId = player.sessionId;
                    leaderboard.player.nickname = player.nickname;
                }

                // Mapping runs after the check, so the mapped entry carries whatever the record's
                // player holds at that point.
                returnList.Add(RangeLeaderboardToLeaderboardMapper.MapToActivityDataLeaderBoard(leaderboard));
            }

            return returnList.ToList();
        }
    }
}
