/*
 * Scores Bullseye strokes by comparing where the ball lands with each target's rings, and supplies
 * the game's settings, renderings and display values. ScoreFromStroke scores the landing against
 * every target through ScoreForTarget. ScoreForTarget turns the horizontal distance to the pin
 * into a combine score, maps it to a zone with GetTargetZone, and reads the points from
 * _circleScores using GetDistanceColumn. The result is appended to the active player's score
 * items, and a BullsEyeTarget payload is stored in the event args for GetTargetInfo and
 * ActivityInfoBoxFormattedValue to read back. GetTargetRadii derives ring sizes for drawing from
 * the same combine thresholds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Models.Games.Templates
{
    public class BullsEyeGame : IGameTemplate
    {
        /// <summary>
        /// Rows are target zones as returned by GetTargetZone, with 0 innermost, and columns are
        /// distance buckets from GetDistanceColumn. For example, zone 1 on a target at 120 reads
        /// row 1, column 2, which is 500 points. Farther targets and inner zones both pay more.
        /// </summary>
        private readonly int[,] _circleScores =
        {
            { 500, 600, 700, 800, 900 }, //CombineScore > 90
            { 300, 400, 500, 600, 700 }, //CombineScore > 75
            { 100, 200, 300, 400, 500 } // CombineScore > 59
        };

        public string GameName => "BULLSEYE";

        public Func<ActivityOnboardingParameters, Task> CallbackWhenStarting { get; }

        public bool GameUsesFlagIcon { get; }

        public int GameRevision { get; } = 1;

        public string GameType { get; } = ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:bulls-eye:");

        public virtual Type LobbyViewModelType { get; } = typeof(GamesLobbyViewModel);

        public Type ViewModelType { get; } = typeof(BullsEyeViewModel);

        public Func<object, string> Instructions => args => Strings.GamesBullsEyeGameInstructions;

        public string ActivityInfoBoxPrimaryTitle => Strings.ActivityGameHottestText;

        public string ActivityInfoBoxSecondaryTitle => Strings.ActivityGameTargetText;

        public string GameImageResourceName { get; } = "image_home_card_game_bullseye";

        public string GameLogoResourceName { get; } = "ic_bullseye";

        public string GameHowToCarryIllustrationName { get; } = "image_bullseye_carry";

        public string GameHowToTotalIllustrationName { get; } = "image_bullseye_total";

        public bool ActivityShowAllUserStrokes => true;

        public List<OverlayViewType> OverlayViewTypesRemovedInActivity => new();

        /// <summary>
        /// The player cannot change shots per round. ResetGameSettings rebuilds this same list, so
        /// both places must change together.
        /// </summary>
        public List<IGameSetting> GameSettings { get; set; } = new List<IGameSetting>()
        {
            new GameDistanceOption(),
            new GameRoundNumberOption(),
            new GameShotsPerRoundOption { AdjustableByUser = false }
        };

        public List<GameRendering> GameRenderings { get; set; } = new List<GameRendering>
        {
            new GameRendering(GameRenderingType.BullsEyeTrajectory, MenuType.BullseyeTrajectoryViewSelection,
                Strings.BullseyeTrajectoryViewTitle, ""),
            new GameRendering(GameRenderingType.BullsEyeTop, MenuType.BullsyeTopViewSelection,
                Strings.BullseyeTopViewTitle, ""),
        };

        public bool Available { get; } = true;

        public bool UsesTargets { get; } = true;

        public bool HasTargetOverview { get; } = true;

        public bool ShowSecondaryWinner { get; }

        public bool UseBallPosition { get; } = true;

        public string ScoreUnit => Strings.Points;

        public string ScoreShortUnit => Strings.GamesPointsShortText;

        public string MaxScoreString => "99999";

        /// <summary>
        /// Empty by default, so plain Bullseye records carry no leaderboard tag.
        /// </summary>
        public IList<Models.Activity.LeaderboardRecordTag> Tags { get; set; } = Array.Empty<Models.Activity.LeaderboardRecordTag>();

        /// <summary>
        /// Orders players by the sum of their ScoreItems, highest first, and breaks ties by the
        /// earlier AddedToBayTime. For example, totals of 900, 900 and 500 give the two 900s in
        /// bay-join order, then the 500. Returns a new list.
        /// </summary>
        public List<GamePlayer> RankPlayers(List<GamePlayer> players)
        {
            // Sort the players by totalscore (higher is better)
            // If two players have the same totalscore sort them by whoever has the @AddedToBayTime first.
            return players.OrderByDescending(p =>
            {
                if (!p.ScoreItems.Any())
                    return 0;

                return p.ScoreItems.Select(x => x.Value).Sum();
            }).ThenBy(p => p.AddedToBayTime).ToList();
        }

        /// <summary>
        /// Returns null when the stroke or either needed ball position is missing. Otherwise it
        /// records the score on activePlayer as a side effect, so calling it twice for the same
        /// stroke adds two score items.
        /// </summary>
        public ScoreResult ScoreFromStroke(StrokeWrapper stroke, Bay bay, IEnumerable<Target> targets,
            List<PlayerScoreUpdatedEventArgs> oldEvents, string formatInfo, List<GamePlayer> players, GamePlayer activePlayer)
        {
            // A formatInfo of exactly "Total" scores the rest position; any other value, null
            // included, uses the carry landing point.
            var ballPosition = formatInfo == "Total" ? stroke?.SiteTotalBallPosition : stroke?.SiteCarryBallPosition;
            var firstBallPosition = stroke?.SiteFirstBallPosition;

            if (!ballPosition.HasValue || !firstBallPosition.HasValue)
                return null;

            var bp = ballPosition.Value;

            // Shot length reported in the event args, measured from the first recorded ball
            // position to the scored position.
            var distance = firstBallPosition.Value.DistanceTo(bp);

            // Sorted descending, so First() picks the best score across targets; an empty target
            // list makes First() throw.
            var scoreResults = targets
                .Select(t => ScoreForTarget(t, bay, bp.X, bp.Z))
                .OrderByDescending(s => s.Score);

            // scoreResults is a deferred query, so each First() call runs ScoreForTarget again
            // over every target.
            var scoreResult = scoreResults.First();

            // If the score is a 50 because no target was hit, select the closest target
            if (scoreResult.Score == 50)
                scoreResult = scoreResults.OrderBy(s => s.DistanceToPin).First();

            // eventArgs
            var playerScoreItems = activePlayer.ScoreItems;
            // Adds to the player's own list, so the ScoreItems sent in the event args already
            // include this shot.
            playerScoreItems.Add(new ScoreItem(scoreResult.Score));

            // The payload keeps the target id, the pin distance truncated to a whole number, and
            // the ball coordinates, which are deserialized back into BullsEyeTarget later.
            scoreResult.EventArgs = new ScoreUpdatedEventArgs
            {
                PlayerId = activePlayer.PlayerId,
                Score = scoreResult.Score,
                ScoreItems = playerScoreItems,
                StrokeId = stroke.Id,
                Distance = distance,
                Payload = JToken.FromObject(new BullsEyeTarget
                {
                    TargetId = scoreResult.Target.Id,
                    DistanceToPin = (int)scoreResult.DistanceToPin,
                    BallX = bp.X,
                    BallY = bp.Y,
                    BallZ = bp.Z,
                })
            };

            return scoreResult;
        }

        /// <summary>
        /// Lists the points for each zone of a target at this distance, innermost zone first; a
        /// target at 75 falls in column 1 and yields 600, 400, 200.
        /// </summary>
        public int[] ScoresForTarget(double targetDistance)
        {
            // Calculate what distance index (column) the shot will hit based on target distance
            var column = GetDistanceColumn(targetDistance);

            return GetColumn(_circleScores, column);
        }

        /// <summary>
        /// Reads one column across every row of the matrix; GetLength(0) is the row count, which is
        /// three for _circleScores.
        /// </summary>
        private int[] GetColumn(int[,] matrix, int column)
        {
            return Enumerable.Range(0, matrix.GetLength(0))
                .Select(x => matrix[x, column])
                .ToArray();
        }

        /// <summary>
        /// Both distances use only X and Z, so height is ignored. Zone -1 yields the fixed 50,
        /// which ScoreFromStroke treats as missing every target.
        /// </summary>
        private ScoreResult ScoreForTarget(Target target, Bay bay, double x, double z)
        {
            int score;

            // Calculate distance to target
            var distanceToTarget = Math.Sqrt(Math.Pow(target.SiteLocation.X - bay.SiteLocation.X, 2) + Math.Pow(target.SiteLocation.Z - bay.SiteLocation.Z, 2));

            // Calculate the distance between ball impact and the target
            var distanceToPin = Math.Sqrt(Math.Pow(target.SiteLocation.X - x, 2) + Math.Pow(target.SiteLocation.Z - z, 2));

            // Apply formula to impact distance. This gives us a combine score based on the distance from the shot over the target diameter length
            var combineScore = CombineCalculator.CalculateCombineForTarget(distanceToTarget, distanceToPin);

            // Get target zone from the combine 
            var targetZone = GetTargetZone(combineScore);

            if (targetZone >= 0)
                score = _circleScores[targetZone, GetDistanceColumn(distanceToTarget)]; // Calculate score based on the zone and distance to target
            else
                score = 50; // If no target hit, minimum of 50 points

            return new ScoreResult
            {
                DistanceToPin = distanceToPin, 
                Target = target,
                Score = score, 
                TargetZone = targetZone
            };
        }

        /// <summary>
        /// Upper bounds are exclusive, so a distance of exactly 50 lands in column 1 and exactly
        /// 200 in column 4; a distance of 120 gives column 2.
        /// </summary>
        private static int GetDistanceColumn(double targetDistance)
        {
            if (targetDistance < 50)
                // [0] is Under 50yd
                return 0;

            if (targetDistance < 100)
                // [1] is 51-100yd
                return 1;

            if (targetDistance < 150)
                // [2] is 101-150yd
                return 2;

            // [3] is 151-200yd
            if (targetDistance < 200)
                return 3;

            // [4] is Above 200yd
            return 4;
        }

        /// <summary>
        /// Maps points to a level from 0 to 4. The 50-point miss gives 0, 100 gives 1, 200 to 300
        /// give 2, 400 to 700 give 3, and 800 or 900 give 4.
        /// </summary>
        public int ScoreLevel(int score, List<ScoreItem> playerScores)
        {
            if (score <= 50)
                return 0;

            if (score < 200)
                return 1;

            if (score < 400)
                return 2;

            if (score < 800)
                return 3;

            return 4; // Legendary
        }

        /// <summary>
        /// Thresholds are exclusive: a combine score of exactly 90 is zone 1, and exactly 59 is -1.
        /// The three zones index the rows of _circleScores.
        /// </summary>
        public int GetTargetZone(double combineScore)
        {
            if (combineScore > 90d)
                return 0; // Bullseye

            if (combineScore > 75d)
                return 1; // In between bullseye and second target

            if (combineScore > 59d)
                return 2; // In between second target and first target

            return -1; // Didn't hit any of the valid targets
        }

        /// <summary>
        /// Returns three radii in the same unit as distanceToTarget, outermost first. They match
        /// the combine scores 60, 76 and 91, the first whole values inside each of GetTargetZone's
        /// zones.
        /// </summary>
        public float[] GetTargetRadii(Target target, Bay bay, List<PlayerScoreUpdatedEventArgs> scoreEvents)
        {
            var radii = new List<float>();

            // Calculate the combine score for the first 3 circles
            // The distance from the bay to the target

            double offset;
            var distanceToTarget = target.SiteLocation.DistanceToBay(bay);
            // The radius of the circles in combine score (60 is the middle of the red taget, 76 is the border between red and white, 91 is middle of the white circle..
            var circleRadii = new List<int> { 60, 76, 91 };

            // Below 55 the offset grows, so short targets get wider rings relative to their
            // distance; at 33 it is 0.24 + 0.2^1.5, about 0.33.
            if (distanceToTarget >= 55f)
                offset = 0.24;
            else
                offset = 0.24 + Math.Pow((55f - distanceToTarget) / 110d, 3.0 / 2.0);

            foreach (var combineScore in circleRadii)
            {
                // Equals offset × (105 − combine) × distance / 100. At distance 100 with offset
                // 0.24, this gives 10.8, 6.96 and 3.36 for the three circles.
                var radius = (-offset * (combineScore - 105) * distanceToTarget) / 100;
                radii.Add((float)radius);
            }

            return radii.ToArray();
        }

        /// <summary>
        /// A positive score is shown as its digits; zero or below shows nothing.
        /// </summary>
        public string GetMessageForScore(int score, List<ScoreItem> playerScores, bool updateOfPreviousScore)
        {
            if (score > 0)
            {
                return score.ToString();
            }

            return "";
        }

        public TargetInfo GetTargetInfo(ScoreUpdatedEventArgs args)
        {
            if (args.Payload.IsNullOrEmpty())
                return null;

            var target = args.Payload.ToObject<BullsEyeTarget>();

            return new TargetInfo
            {
                Id = target.TargetId,
                DistanceToPin = target.DistanceToPin,
                BallX = target.BallX,
                BallY = target.BallY,
                BallZ = target.BallZ,
            };
        }

        /// <summary>
        /// The primary score is the game-long total and the secondary is the current round's sum;
        /// the raw variants below return these same values unchanged.
        /// </summary>
        public int GetPrimaryScore(Game game, GamePlayer gamePlayer)
        {
            return gamePlayer.TotalScore;
        }

        public int GetSecondaryScore(Game game, GamePlayer gamePlayer)
        {
            return game.CurrentRoundScoresForPlayer(gamePlayer).Select(x => x.Value).Sum();
        }

        public int GetRawPrimaryScore(Game game, GamePlayer gamePlayer)
        {
            return GetPrimaryScore(game, gamePlayer);
        }

        public int GetRawSecondaryScore(Game game, GamePlayer gamePlayer)
        {
            return GetSecondaryScore(game, gamePlayer);
        }

        /// <summary>
        /// No conversion is applied; a missing score is shown as 0.
        /// </summary>
        public int GetFormattedScore(Game game, int? score)
        {
            return score ?? 0;
        }

        /// <summary>
        /// Takes this player's events that hit a ring (score above 50) and carry a payload, sums
        /// the points per target, and returns the largest sum as text. For example, 300 and 500 on
        /// one target and 700 on another give "800".
        /// </summary>
        public string ActivityInfoBoxFormattedValue(List<PlayerScoreUpdatedEventArgs> scoreEvents, string playerId)
        {
            var maxTargetPoints = scoreEvents
                .ToList()
                .Where(x => x.Player.PlayerId == playerId)
                .Where(e =>
                {
                    return e.ScoreUpdatedEventArgs.Payload != null && e.ScoreUpdatedEventArgs.Payload.Type != JTokenType.Null && e.ScoreUpdatedEventArgs.Score > 50;
                })
                .GroupBy(x => x.ScoreUpdatedEventArgs.Payload.ToObject<BullsEyeTarget>().TargetId)
                .Select(g => g.Sum(x => x.ScoreUpdatedEventArgs.Score))
                .Max();

            if (maxTargetPoints != null)
                return maxTargetPoints.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Restores the defaults from the property initializer by replacing the list rather than
        /// editing it.
        /// </summary>
        public void ResetGameSettings()
        {
            GameSettings = new List<IGameSetting>
            {
                new GameDistanceOption(),
                new GameRoundNumberOption(),
                new GameShotsPerRoundOption { AdjustableByUser = false }
            };
        }

        public void OnLanguageUnitChange()
        {
        }
    }
}
