/*
 * Turns activity events, leaderboard records and range strokes into game data: unpacked messages,
 * settings, score events, players, rendering options and per-session stroke lists.
 * GetReceivedEventsActivityMessages unpacks the messages that GetGameSettingsDictionary and
 * GetScoreEvents then read. AddPlayersToGame fills game.Players, which GetScoreEvents indexes by
 * player id, so players are added before scores are mapped. The class holds no state; the Game and
 * stroke list passed in are changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Mappers
{
	public static class GameActivityMapper
	{
		/// <summary>
		/// Each matching event's payload is read as ActivityMessageReceivedEventArgs and its Data
		/// as an ActivityMessage. If the payload reads as null, the list gets a null entry instead
		/// of skipping it.
		/// </summary>
		public static List<ActivityMessage> GetReceivedEventsActivityMessages(IEnumerable<ActivityEvent> activityEvents)
		{
			return activityEvents.Where(activityEvent => activityEvent.Type == "ActivityMessageReceivedEvent")
								 .Select(activityEvent => activityEvent.Payload.ToObject<ActivityMessageReceivedEventArgs>()?.Data.ToObject<ActivityMessage>())
								 .ToList();
		}

		/// <summary>
		/// Single throws when no template, or more than one, has the game type derived from the
		/// activity kind.
		/// </summary>
		public static IGameTemplate GetGameTemplateFromActivity(IEnumerable<IGameTemplate> gameTemplates, ActivityKind activityKind)
		{
			return gameTemplates.Single(template => template.GameType == ActivityTypeId.TypeIdFromActivityKind(activityKind));
		}

		/// <summary>
		/// The null-tolerant Type check copes with null entries from
		/// GetReceivedEventsActivityMessages. Returns null when no GameStarted message exists.
		/// </summary>
		public static Dictionary<string, object>? GetGameSettingsDictionary(IEnumerable<ActivityMessage> activityMessages)
		{
			return activityMessages.FirstOrDefault(activityEvent => activityEvent?.Type == nameof(GameStarted))?.Payload.ToObject<GameStarted>()?.GameSettings;
		}

        /// <summary>
        /// Each ScoreUpdated message becomes one event for the same game, in message order.
        /// </summary>
        public static List<PlayerScoreUpdatedEventArgs> GetScoreEvents(IEnumerable<ActivityMessage> activityMessages, IEnumerable<RangeLeaderboardRecord> leaderboard, Game game)
        {
            return activityMessages.Where((ActivityMessage e) => e.Type == "ScoreUpdated").Select(delegate(ActivityMessage activityMessage)
            {
                var message = activityMessage!.Payload!.ToObject<ScoreUpdatedEventArgs>();
                // A message that reads as null falls back to an empty player id.
                string playerId = message?.PlayerId ?? string.Empty;
                RangeLeaderboardRecord? matchingRecord = leaderboard.FirstOrDefault((RangeLeaderboardRecord leaderboardRecord) => leaderboardRecord.player.id == message?.PlayerId);
                if (matchingRecord != null)
                {
                    playerId = matchingRecord.player.id;
                }
                // The player must already be in game.Players, as filled by AddPlayersToGame.
                var player = game.Players[playerId];
                // Writes the id onto the stored player only if it has none, so this changes the
                // shared game state.
                player.PlayerId ??= playerId;
                return new PlayerScoreUpdatedEventArgs
                {
                    GameId = game.GameId,
                    Player = player,
                    ScoreUpdatedEventArgs = message
                };
			})
			.ToList();
		}

		/// <summary>
		/// Adds each leaderboard player to game.Players keyed by id, and returns the color of the
		/// player whose id equals playerId.
		/// </summary>
		public static System.Drawing.Color AddPlayersToGame(IEnumerable<ActivityDataLeaderBoard> patchedLeaderboard, Game? game, string? playerId)
		{
			var playerColor = new System.Drawing.Color();
			foreach (var player in patchedLeaderboard.Select(lb => lb.Player))
			{
				if (player.Id == playerId)
				{
					// If several entries share playerId, the last one's color is returned; with no
					// match the default Color is returned.
					playerColor = player.Color;
				}
				// TryAdd keeps an existing entry, so a repeated id keeps its first name, color and
				// bay.
				game.Players.TryAdd(
					player.Id,
					new GamePlayer
					{
						Color = player.Color,
						Name = player.Nickname,
						BayId = player.BayId
					});
			}
			return playerColor;
		}

		public static List<Stroke> GetPlayersWithStrokes(IEnumerable<RangeStroke> rangeStrokes)
		{
			// Strokes without a player are dropped after mapping.
			return RangeStrokeToStrokeMapper.MapToStroke(rangeStrokes).Where(stroke => stroke.Player != null).ToList();
		}

		public static string GetInfoBoxValue(IGameTemplate gameTemplate, List<PlayerScoreUpdatedEventArgs> scoreEvents, string playerId)
		{
			return gameTemplate.ActivityInfoBoxFormattedValue(scoreEvents, playerId);
		}

		public static SyvaTro.DrivingRangeApp.Models.Games.GameRenderings.GameRendering GetGameRendering(ActivityKind activityKind)
		{
			// Any kind other than the three listed falls back to the bulls-eye top rendering.
			var gameRenderingType = activityKind switch
			{
				ActivityKind.RANGE_BULLS_EYE => SyvaTro.DrivingRangeApp.Models.Games.GameRenderings.GameRenderingType.BullsEyeTop,
				ActivityKind.RANGE_HIT_IT => SyvaTro.DrivingRangeApp.Models.Games.GameRenderings.GameRenderingType.HitItTop,
				ActivityKind.RANGE_CAPTURE_THE_FLAG => SyvaTro.DrivingRangeApp.Models.Games.GameRenderings.GameRenderingType.CaptureTop,
				_ => SyvaTro.DrivingRangeApp.Models.Games.GameRenderings.GameRenderingType.BullsEyeTop
			};
			var gameRenderingOptions = new SyvaTro.DrivingRangeApp.Models.Games.GameRenderings.GameRendering(
				gameRenderingType,
				SyvaTro.DrivingRangeApp.Models.SelectableViews.MenuType.AllClosed,
				"",
				"");
			return gameRenderingOptions;
		}

		/// <summary>
		/// Caps each session's strokes at maxStrokes by removing the extras from strokesWithPlayer
		/// itself, and returns that same list.
		/// </summary>
		public static List<Stroke> SanitizeStrokes(List<Stroke> strokesWithPlayer, List<RangeLeaderboardRecord> leaderboard)
		{
			// GroupBy keeps the order in which each session first appears, so the first group is
			// the earliest session in the list.
			var sortedGroupedStrokes = strokesWithPlayer.GroupBy(stroke => stroke.SessionId).ToArray();

			var removeFirstRound = true;
			// Each record's strokes per round times its rounds is summed over every leaderboard
			// record, and a missing value counts as 0. For example, two records with 10 strokes
			// per round and 2 rounds each give 20 + 20 = 40. If every record's product is 0,
			// maxStrokes is 0 and every group is over the limit.
			var maxStrokes = leaderboard.Sum(leaderboardRecord => leaderboardRecord.numberOfStrokesPerRound.GetValueOrDefault() * leaderboardRecord.numberOfRounds.GetValueOrDefault());
			foreach (var groupedStrokeGroup in sortedGroupedStrokes)
			{
				var strokeCount = groupedStrokeGroup.Count();
				if (strokeCount > maxStrokes)
				{
					// The first group keeps its last maxStrokes strokes and later groups keep
					// their first ones. For example, with maxStrokes 40 and 45 strokes in each of
					// two sessions, the first session loses strokes 1–5 and the second loses
					// strokes 41–45.
					if (removeFirstRound)
					{
						var excessStrokes = strokeCount - maxStrokes;
						foreach (var stroke in groupedStrokeGroup.Take(excessStrokes))
						{
							strokesWithPlayer.Remove(stroke);
						}
					}
					else
					{
						foreach (var stroke in groupedStrokeGroup.Skip(maxStrokes))
						{
							strokesWithPlayer.Remove(stroke);
						}
					}
				}
				// This flag is cleared after the first group even when that group was within the
				// limit.
				removeFirstRound = false;
			}

			return strokesWithPlayer;
		}
	}
}
