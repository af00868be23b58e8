/*
 * Turns a leaderboard record from the range GraphQL API into the app's ActivityDataLeaderBoard,
 * with its player converted by a private helper. Nullable flags and counts fall back to false or
 * 0, the two raw values are narrowed to short, and per-round or per-stroke ratios stay null when
 * absent. The player's colour is parsed from its hex string alongside the raw ARGB value.
 */
namespace SyvaTro.DrivingRangeApp.Mappers
{
    using System;
    using MvvmCross.Plugin.Color;
    using SyvaTro.Api.Range.Gql;
    using SyvaTro.DrivingRangeApp.Models.Activity;

    public class RangeLeaderboardToLeaderboardMapper
    {
        /// <summary>
        /// Position is copied unchanged, unlike the neighbouring fields that get a default.
        /// </summary>
        public static ActivityDataLeaderBoard MapToActivityDataLeaderBoard(RangeLeaderboardRecord rangeLeaderboardRecord)
        {
            var activityDataLeaderBoard = new ActivityDataLeaderBoard
            {
                Winner = rangeLeaderboardRecord.winner ?? false,
                BayWinner = rangeLeaderboardRecord.bayWinner ?? false,
                Position = rangeLeaderboardRecord.position,
                SortOrder = rangeLeaderboardRecord.sortOrder ?? 0,
                NumberOfRounds = rangeLeaderboardRecord.numberOfRounds ?? 0,
                NumberOfStrokes = rangeLeaderboardRecord.numberOfStrokes ?? 0,
                NumberOfStrokesPerRound = rangeLeaderboardRecord.numberOfStrokesPerRound ?? 0,
                Value1 = Convert.ToInt16(rangeLeaderboardRecord.value1),
                Value2 = Convert.ToInt16(rangeLeaderboardRecord.value2),
                Value1PerNumberOfRounds = rangeLeaderboardRecord.value1PerNumberOfRounds == null ? null : Convert.ToDouble(rangeLeaderboardRecord.value1PerNumberOfRounds),
                Value1PerNumberOfStrokes = rangeLeaderboardRecord.value1PerNumberOfStrokes == null ? null : Convert.ToDouble(rangeLeaderboardRecord.value1PerNumberOfStrokes),
                Value2PerNumberOfRounds = rangeLeaderboardRecord.value2PerNumberOfRounds == null ? null : Convert.ToDouble(rangeLeaderboardRecord.value2PerNumberOfRounds),
                Value2PerNumberOfStrokes = rangeLeaderboardRecord.value2PerNumberOfStrokes == null ? null : Convert.ToDouble(rangeLeaderboardRecord.value2PerNumberOfStrokes),
                Player = MapToActivityDataPlayer(rangeLeaderboardRecord.player)
            };

            return activityDataLeaderBoard;
        }

        /// <summary>
        /// Copies player fields one to one; Color comes from parsing colorHex, while ColorArgb
        /// keeps the record's own value, so the two are set independently.
        /// </summary>
        private static ActivityDataPlayer MapToActivityDataPlayer(LeaderboardPlayer leaderboardPlayer)
        {
            return new ActivityDataPlayer
            {
                Id = leaderboardPlayer.id,
                Nickname = leaderboardPlayer.nickname,
                BayId = leaderboardPlayer.bayId,
                SessionId = leaderboardPlayer.sessionId,
                IsAnonymous = leaderboardPlayer.isAnonymous,
                IsBayHost = leaderboardPlayer.isBayHost,
                IsGuestPlayer = leaderboardPlayer.isGuestPlayer,
                ColorArgb = leaderboardPlayer.colorArgb,
                Color = MvxHexParser.ColorFromHexString(leaderboardPlayer.colorHex)
            };
        }
    }
}
