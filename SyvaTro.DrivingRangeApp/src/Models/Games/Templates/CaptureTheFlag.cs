/*
 * Scores a capture-the-flag driving-range game: each stroke is matched to the target nearest its
 * landing point, and a player takes that target's flag by landing closer than the last recorded
 * holder. ScoreFromStroke reads earlier holders back out of the JSON payloads stored on previous
 * score events. It appends a score item to the active player's list, and when a flag changes hands
 * it also rewrites the earlier holder's item so their point is withdrawn. The same payload format
 * feeds GetTargetInfo and the info-box value, so CaptureTheFlagTarget is the record shared by
 * scoring and display. Ranking and primary score come from the players' score items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Models.Games.Templates
{
    public class CaptureTheFlag : IGameTemplate
    {
        private readonly IMeasurementValueService _measurementValueService;
        
        //---------
        // Settings
        //---------
        public string GameName => "CAPTURE THE FLAG";

        public string GameType { get; } = ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:capture-the-flag:");

        public Type LobbyViewModelType { get; } = typeof(GamesLobbyViewModel);
        public Type ViewModelType { get; } = typeof(CaptureTheFlagViewModel);
        public Func<ActivityOnboardingParameters, System.Threading.Tasks.Task> CallbackWhenStarting { get; }

        public Func<object, string> Instructions => (args) => Strings.GamesCaptureTheFlagGameInstructions;
        public string GameImageResourceName { get; } = "image_home_card_game_ctf";
        public string GameLogoResourceName { get; } = "ic_capture";
        public string GameHowToCarryIllustrationName { get; } = "image_capture_carry";
        public string GameHowToTotalIllustrationName { get; } = "image_capture_total";
        public bool Available { get; } = true;
        public int GameRevision { get; } = 1;

        public bool HasTargetOverview { get; }
        public List<GameRendering> GameRenderings { get; set; } = new List<GameRendering>
        {
            new GameRendering(GameRenderingType.CaptureTrajectory, MenuType.CtfTrajectoryViewSelection, Strings.CtfTrajectoryViewTitle, ""),
            new GameRendering(GameRenderingType.CaptureTop, MenuType.CtfTopViewSelection, Strings.CtfTopViewTitle, "")
        };
        
        /// <summary>
        /// Shots per round is fixed for this game, so that option is listed but not adjustable by
        /// the user; ResetGameSettings rebuilds this same list and must be kept in step with it.
        /// </summary>
        public List<IGameSetting> GameSettings { get; set; } = new List<IGameSetting>
        {
            new GameDistanceOption(),
            new GameRoundNumberOption(),
            new GameShotsPerRoundOption()
            {
                AdjustableByUser = false
            }
        };

        public IList<LeaderboardRecordTag> Tags { get; set; } = Array.Empty<LeaderboardRecordTag>();

        public string ScoreUnit { get; } = "";

        public string ScoreIconResourceName { get; } = "";

        public bool UsesTargets { get; } = true;

        //----------
        // Score short unit (Distance)
        //----------

        public string ScoreShortUnit { get; }

        public string MaxScoreString => "99";

        //----------
        // Info box info
        //----------

        public string ActivityInfoBoxPrimaryTitle => Strings.ActivityGameHottestText;

        public string ActivityInfoBoxSecondaryTitle => Strings.ActivityGameTargetText;

        public bool ActivityShowAllUserStrokes => false;

        public List<OverlayViewType> OverlayViewTypesRemovedInActivity => new List<OverlayViewType>();

        public bool UseBallPosition { get; }

        public bool ShowSecondaryWinner { get; }

        public bool GameUsesFlagIcon { get; } = true;

        /// <summary>
        /// The short score unit is taken from the format info of the carry measurement, so it
        /// follows whatever unit that measurement is formatted in.
        /// </summary>
        public CaptureTheFlag(IMeasurementValueService measurementValueService, IPropertyInfoService propertyInfoService)
        {
            _measurementValueService = measurementValueService;
            var info = propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual");
            ScoreShortUnit = info.ShortUnit;
        }

        /// <summary>
        /// Returns null when the stroke, its chosen landing position or its first ball position is
        /// missing; formatInfo "Total" scores on the total ball position and any other value uses
        /// carry. The active player's ScoreItems, and on a capture the previous holder's
        /// ScoreItems, are changed in place.
        /// </summary>
        public ScoreResult ScoreFromStroke(StrokeWrapper stroke, Bay bay, IEnumerable<Target> targets, List<PlayerScoreUpdatedEventArgs> oldEvents, string formatInfo, List<GamePlayer> players, GamePlayer activePlayer)
        {
            var position = formatInfo == "Total" ? stroke?.SiteTotalBallPosition : stroke?.SiteCarryBallPosition;
            var firstPosition = stroke?.SiteFirstBallPosition;
            if (position == null || firstPosition == null)
                return null;
            var pos = position.Value;
            // The distance from the first ball position to the landing point is only reported as
            // Distance on the events; it plays no part in who captures what.
            var strokeDist = firstPosition.Value.DistanceTo(pos);

            // Distance is horizontal only (X and Z, height ignored), and ascending order puts the
            // nearest target first, so a stroke can only ever compete for that one target.
            var scores = targets.Select(t => ScoreForTarget(t, bay, pos.X, pos.Z)).OrderBy(s => s.DistanceToPin);

            // Get info from last stroke
            var ctfs = TargetsFromScores(oldEvents);

            var result = scores.First();
            // With no earlier record for the target, the default has radius 1000 and no holder, so
            // any landing under 1000 units from the pin captures an unclaimed flag.
            var targetInfo = GetLastTargetOrDefault(ctfs, result.Target, bay);
            // Strictly closer is required: landing exactly at the holder's radius counts as not
            // hot.
            if (result.DistanceToPin < targetInfo.Radius)
            {
                // Hot!
                bool updateBallPosition = Math.Round(Math.Sqrt(Math.Pow((result.Target.SiteLocation.X - pos.X), 2) + Math.Pow((result.Target.SiteLocation.Z - pos.Z), 2)), 4) <= Math.Round(result.DistanceToPin, 4);
                // PlayerShotNumber is read before the new score item is added, so it is the index
                // that item will take; a later capture of this target uses it to find and reduce
                // exactly this item. Example: with three items it is 3, and the new item lands at
                // index 3. Radius becomes the new distance to beat.
                var ctfTarget = new CaptureTheFlagTarget
                {
                    TargetId = result.Target.Id,
                    Radius = result.DistanceToPin,
                    UpdateBallPosition = updateBallPosition,
                    PlayerShotNumber = activePlayer.ScoreItems.Count(),
                    NearestPlayerId = activePlayer.PlayerId,
                    BallX = pos.X,
                    BallY = pos.Y,
                    BallZ = pos.Z
                };
                
                // The active player already holds this flag and beat their own record: the radius
                // tightens but no point is gained, so a 0 item is added and the event is marked as
                // an update of a previous score.
                if (targetInfo.NearestPlayerId == activePlayer.PlayerId)
                {
                    var scoreItems = activePlayer.ScoreItems;
                    var scoreAmount = DefaultImproveScore;
                    scoreItems.Add(new ScoreItem(scoreAmount, true));
                    
                    result.EventArgs = new ScoreUpdatedEventArgs
                    {
                        PlayerId = targetInfo.NearestPlayerId,
                        Score = scoreAmount,
                        ScoreItems = scoreItems,
                        StrokeId = stroke.Id,
                        UpdateOfPreviousScore = true,
                        Distance = strokeDist,
                        Payload = JToken.FromObject(ctfTarget)
                    };
                    return result;
                }
                else
                {
                    // An empty holder means the default record, so there is nobody to take a point
                    // from.
                    if (!string.IsNullOrWhiteSpace(targetInfo.NearestPlayerId))
                    {
                        // Someone else has lost a point
                        var other = players.FirstOrDefault(p => p.PlayerId == targetInfo.NearestPlayerId);
                        if (result != null && other != null)
                        {
                            var otherPlayerScoreItems = other.ScoreItems;
                            // The loss is applied to the holder's capturing shot rather than
                            // appended, so that item drops by one and a capture worth 1 becomes 0.
                            // Example: items [1, 0, 1] with PlayerShotNumber 2 become [1, 0, 0].
                            otherPlayerScoreItems[targetInfo.PlayerShotNumber] = new ScoreItem(otherPlayerScoreItems[targetInfo.PlayerShotNumber].Value + DefaultLossScore, false);
                            // The loss event carries the holder's rewritten list but no Score and
                            // no Payload.
                            result.LossEventArgs = new ScoreUpdatedEventArgs
                            {
                                PlayerId = other.PlayerId,
                                ScoreItems = otherPlayerScoreItems,
                                StrokeId = stroke.Id,
                                Distance = strokeDist
                            };
                        }
                    }
                    
                    var scoreItems = activePlayer.ScoreItems;
                    // Taking the flag from someone else or claiming an unheld target is worth
                    // DefaultScore, 1.
                    var scoreAmount = DefaultScore;
                    scoreItems.Add(new ScoreItem(scoreAmount, false));
                    
                    result.EventArgs = new ScoreUpdatedEventArgs
                    {
                        PlayerId = activePlayer.PlayerId,
                        Score = scoreAmount,
                        ScoreItems = scoreItems,
                        StrokeId = stroke.Id,
                        Distance = strokeDist,
                        Payload = JToken.FromObject(ctfTarget)
                    };
                    return result;
                }
            }
            else
            {
                // Not hot
                var scoreItems = activePlayer.ScoreItems;
                // A landing no closer than the record still adds an item, so every stroke occupies
                // one slot in the player's list and shot indices stay aligned with strokes.
                var scoreAmount = 0;
                scoreItems.Add(new ScoreItem(scoreAmount, false));

                // Here PlayerShotNumber is taken after the 0 item has been added, so it equals
                // that item's index plus one.
                var ctfTarget = new CaptureTheFlagTarget
                {
                    TargetId = result.Target.Id,
                    Radius = result.DistanceToPin,
                    UpdateBallPosition = false,
                    PlayerShotNumber = activePlayer.ScoreItems.Count(),
                    NearestPlayerId = activePlayer.PlayerId,
                    BallX = pos.X,
                    BallY = pos.Y,
                    BallZ = pos.Z
                };
                
                // Score is not assigned here, unlike the hot branches; TargetsFromScores only
                // reads events whose Score is non-null, so a miss left with a null Score is not
                // read back as the target's record.
                result.EventArgs = new ScoreUpdatedEventArgs
                {
                    PlayerId = activePlayer.PlayerId,
                    ScoreItems = scoreItems,
                    StrokeId = stroke.Id,
                    Distance = strokeDist,
                    Payload = JToken.FromObject(ctfTarget)
                };
                return result;
            }
        }

        /// <summary>
        /// Rebuilds the capture history in event order from stored payloads, skipping events with
        /// no payload, a JSON null payload or a null Score. Null input gives null, which
        /// GetLastTarget tolerates and ActivityInfoBoxFormattedValue replaces with an empty list.
        /// </summary>
        private List<CaptureTheFlagTarget> TargetsFromScores(List<PlayerScoreUpdatedEventArgs> playerScoreEventArgs)
        {
            if (playerScoreEventArgs == null)
            {
                return null;
            }
            
            return playerScoreEventArgs
                .Where(e => e.ScoreUpdatedEventArgs.Payload != null &&
                            e.ScoreUpdatedEventArgs.Payload.Type != JTokenType.Null &&
                            e.ScoreUpdatedEventArgs.Score != null)
                .Select(e => e.ScoreUpdatedEventArgs.Payload.ToObject<CaptureTheFlagTarget>())
                .ToList();
        }

        private CaptureTheFlagTarget GetLastTarget(List<CaptureTheFlagTarget> ctfTargets, string targetId)
        {
            // Scored payloads are only produced by strokes closer than the latest record, so the
            // last entry for a target gives its current holder and radius.
            return ctfTargets?.LastOrDefault(t => t.TargetId == targetId);
        }
        
        private CaptureTheFlagTarget GetLastTargetOrDefault(List<CaptureTheFlagTarget> ctfTargets, Target target, Bay bay)
        {
            var ctfTarget = GetLastTarget(ctfTargets, target.Id);
            if (ctfTarget == null)
            {
                ctfTarget = new CaptureTheFlagTarget
                {
                    Radius = DefaultRadius
                };
            }
            
            return ctfTarget;
        }

        private ScoreResult ScoreForTarget(Target target, Bay bay, double x, double z)
        {
            // Horizontal distance from pin to ball: the square root of the squared X and Z
            // differences.
            var distTo = Math.Sqrt(Math.Pow((target.SiteLocation.X - x), 2) + Math.Pow((target.SiteLocation.Z - z), 2));
            return new ScoreResult { DistanceToPin = distTo, Target = target, Score = 0 };
        }

        /// <summary>
        /// Returns three zeros whatever the distance; points here come from captures, not from
        /// distance bands.
        /// </summary>
        public int[] ScoresForTarget(double targetDistance)
        {
            return new int[]{0, 0, 0};
        }

        /// <summary>
        /// The last item is 1 for a capture and 0 for an improvement or miss, unless a later loss
        /// has rewritten it.
        /// </summary>
        public int ScoreLevel(int score, List<ScoreItem> playerScores)
        {
            // Normally 0 == down, 1 == level, 2 == up, but we don't need that, because we know the last one is what we want
            return playerScores.LastOrDefault().Value;
        }

        /// <summary>
        /// Ignores the target and the score events and returns a single zero radius.
        /// </summary>
        public float[] GetTargetRadii(Target target, Bay bay, List<PlayerScoreUpdatedEventArgs> scoreEvents)
        {
            return new float[] { 0 };
        }

        /// <summary>
        /// Sums already reflect lost flags, because a loss rewrites the holder's earlier item
        /// instead of adding a negative one.
        /// </summary>
        public List<GamePlayer> RankPlayers(List<GamePlayer> players)
        {
            //  order by score descending, first place added to bay gets advantage
            return players.OrderByDescending(p => p.ScoreItems.Any() ? p.ScoreItems.Select(x => x.Value).Sum() : 0).ThenBy(p => p.AddedToBayTime).ToList();
        }

        public string GetMessageForScore(int score, List<ScoreItem> playerScores, bool updateOfPreviousScore)
        {
            // Only a score of exactly 1 is a capture; 0 and every other value are told apart by
            // updateOfPreviousScore, which ScoreFromStroke sets only when a player beats their own
            // record.
            switch (score)
            {
                case DefaultScore:
                    return Strings.GamesCapturedFlagText;
                default:
                    if (!updateOfPreviousScore)
                    {
                        return Strings.GamesCaptureNoFlagText;
                    }
                    else
                    {
                        return Strings.GamesCaptureFlagImprovedYourFlagText;
                    }
            }
        }

        /// <summary>
        /// The stored Radius is the ball's distance from the nearest target's pin, so it is
        /// returned as DistanceToPin; an empty payload gives null.
        /// </summary>
        public TargetInfo GetTargetInfo(ScoreUpdatedEventArgs args)
        {
            if (args.Payload.IsNullOrEmpty())
            {
                return null;
            }
            
            var ctfTarget = args.Payload.ToObject<CaptureTheFlagTarget>();
            
            return new TargetInfo
            {
                Id = ctfTarget.TargetId,
                DistanceToPin = ctfTarget.Radius,
                BallX = ctfTarget.BallX,
                BallY = ctfTarget.BallY,
                BallZ = ctfTarget.BallZ
            };
        }

        public int GetPrimaryScore(Game game, GamePlayer gamePlayer)
        {
            return gamePlayer.TotalScore;
        }

        /// <summary>
        /// Sums the values that CurrentRoundScoresForPlayer returns for this player, so rewritten
        /// losses inside the round are included.
        /// </summary>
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
        /// A missing score is shown as 0.
        /// </summary>
        public int GetFormattedScore(Game game, int? score)
        {
            return score ?? 0;
        }

        /// <summary>
        /// Finds, per target, the record with the smallest radius, keeps those held by playerId and
        /// shows the smallest. Example: target A records 4.2 (p1) and 2.5 (p2), target B 6.0 (p1);
        /// A's best belongs to p2, so for p1 the result is 6.0 after unit conversion.
        /// </summary>
        public string ActivityInfoBoxFormattedValue(List<PlayerScoreUpdatedEventArgs> scoreEvents, string playerId)
        {
            var targets = TargetsFromScores(scoreEvents) ?? new List<CaptureTheFlagTarget>();
            var distinctTargetsPlayed = targets.GroupBy(ts => ts.TargetId);
            List<CaptureTheFlagTarget> bestScoresForTarget = new List<CaptureTheFlagTarget>();
            foreach (var group in distinctTargetsPlayed)
            {
                // The smallest radius is the closest landing ever scored on this target, which is
                // its current holder.
                var hottestScore = group.OrderBy(g => g.Radius).FirstOrDefault();
                if (hottestScore != null)
                {
                    bestScoresForTarget.Add(hottestScore);
                }
            }
                
            var myHotScores = bestScoresForTarget.Where(x => x.NearestPlayerId == playerId);
            if (myHotScores.Any())
            {
                var hottestScore = myHotScores.Min(x => x.Radius);
                // The radius is cast to float, converted by the measurement service and rounded to
                // one decimal; a player with no best record gets an empty string.
                return Math.Round(_measurementValueService.FormatToDistanceFloat((float)hottestScore), 1).ToString();
            }
            return string.Empty;
        }

        public void ResetGameSettings()
        {
            GameSettings = new List<IGameSetting>
            {
                new GameDistanceOption(),
                new GameRoundNumberOption(),
                new GameShotsPerRoundOption()
                {
                    AdjustableByUser = false
                }
            };
        }

        public void OnLanguageUnitChange()
        {
        }

        /// <summary>
        /// Distance to beat for a target with no capture record yet.
        /// </summary>
        public const float DefaultRadius = 1000;
        
        public const int DefaultScore = 1;

        /// <summary>
        /// Beating your own record tightens the radius but earns nothing.
        /// </summary>
        public const int DefaultImproveScore = 0;
        
        /// <summary>
        /// Added to the previous holder's capturing item when their flag is taken.
        /// </summary>
        public const int DefaultLossScore = -1;
        
        public const int InitialRadiusMultiplier = 3;
    }
}
