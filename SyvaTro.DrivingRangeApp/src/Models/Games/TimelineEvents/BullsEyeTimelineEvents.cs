/*
 * Timeline events that drive a game's on-screen sequence: leaderboard refreshes, next-player and
 * next-round banners, score cards, shot indicators and live trajectories. Each sets its timing
 * through the base constructor, either as a duration or as explicit start and end times. The
 * banner and card types attach two-second fade animations. ScoreCardTimelineEvent never reports a
 * change through Updated, while TrajectoryTimelineEvent reports one only when Distance moves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using Xam.Animations;

namespace SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents
{
    public class LeaderBoardUpdateTimelineEvent : ActionTimelineEvent
    {
        public bool Animated { get; }

        public List<Leaderboard.GameLeaderBoardItem> LeaderBoardItems { get; }

        /// <summary>
        /// This form, queued by duration alone, is animated; the overload with an explicit start
        /// time is not. Both last one second.
        /// </summary>
        public LeaderBoardUpdateTimelineEvent(List<Leaderboard.GameLeaderBoardItem> leaderBoardItems) : base(TimeSpan.FromSeconds(1))
        {
            Animated = true;
            LeaderBoardItems = leaderBoardItems;
        }

        public LeaderBoardUpdateTimelineEvent(DateTime startTime, List<Leaderboard.GameLeaderBoardItem> leaderBoardItems) : base(startTime, TimeSpan.FromSeconds(1))
        {
            Animated = false;
            LeaderBoardItems = leaderBoardItems;
        }
    }

    public class NextPlayerTimelineEvent : AnimatingBlockTimelineEvent
    {
        public string PlayerName { get; set; }

        public Color PlayerColor { get; set; }

        /// <summary>
        /// Fades in and out over two seconds each.
        /// </summary>
        public NextPlayerTimelineEvent(TimeSpan duration, string playerName, Color playerColor) : base(duration)
        {
            PlayerName = playerName;
            PlayerColor = playerColor;
            StartAnimation = Animations.FadeIn(TimeSpan.FromSeconds(2));
            EndAnimation = Animations.FadeOut(TimeSpan.FromSeconds(2));
        }
    }

    public class NextRoundTimelineEvent : AnimatingBlockTimelineEvent
    {
        public string Text { get; }

        /// <summary>
        /// Only an exit fade is set, so the banner appears without a fade-in. The second overload
        /// ends at startTime plus estimatedDuration.
        /// </summary>
        public NextRoundTimelineEvent(TimeSpan estimatedDuration, string text) : base(estimatedDuration)
        {
            Text = text;
            EndAnimation = Animations.FadeOut(TimeSpan.FromSeconds(2));
        }

        public NextRoundTimelineEvent(DateTime startTime, TimeSpan estimatedDuration, string text) : base(startTime, startTime + estimatedDuration)
        {
            Text = text;
            EndAnimation = Animations.FadeOut(TimeSpan.FromSeconds(2));
        }
    }

    /// <summary>
    /// Ball position relative to a target, plus the largest ring radius.
    /// </summary>
    public class BallTargetZone
    {
        public float RelativeBallPositionX { get; set; }

        public float RelativeBallPositionY { get; set; }

        public float MaxTargetRadius { get; set; }
    }

    public class ScoreCardTimelineEvent : AnimatingBlockTimelineEvent
    {
        public int FormattedScore { get; }

        public string ScoreMessage { get; }

        public int ScoreLevel { get; }

        public string PlayerId { get; }

        public Color PlayerColor { get; }

        public string PlayerName { get; }

        public string Rank { get; }

        public bool UpdateOfPreviousScore { get; }

        public string ShotDistance { get; }

        public string TargetDistance { get; set; }

        public string NearestTarget { get; set; }
        public string NearestTargetPoint { get; set; }

        public BallTargetZone BallTargetZone { get; set; }

        public List<int> NearestTargetPoints { get; set; }

        /// <summary>
        /// Player id, colour and name are copied at construction, so later changes to the
        /// GamePlayer do not reach the card. The target fields and BallTargetZone are filled in
        /// afterwards through their setters.
        /// </summary>
        public ScoreCardTimelineEvent(TimeSpan estimatedDuration, int score, bool updateOfPreviousScore,
            GamePlayer gamePlayer, string scoreMessage, int scoreLevel, string rank, string distance, string targetDistance)
            : base(estimatedDuration)
        {
            FormattedScore = score;
            ScoreMessage = scoreMessage;
            ScoreLevel = scoreLevel;
            PlayerId = gamePlayer.PlayerId;
            PlayerColor = gamePlayer.Color;
            PlayerName = gamePlayer.Name;
            Rank = rank;
            UpdateOfPreviousScore = updateOfPreviousScore;
            ShotDistance = distance;
            TargetDistance = targetDistance;
            EndAnimation = Animations.FadeOut(TimeSpan.FromSeconds(2));
        }

        /// <summary>
        /// Always false: the card never reports a change once shown.
        /// </summary>
        public override bool Updated(DateTime now)
        {
            return false;
        }
    }

    public class ShotIndicatorTimelineEvent : ActionTimelineEvent
    {
        public List<ScoreItem> FormattedScores { get; }

        public int RoundNumber { get; }

        /// <summary>
        /// The scores are copied into a new list, so items added later to the source, for example
        /// by ScoreFromStroke, do not appear in this snapshot.
        /// </summary>
        public ShotIndicatorTimelineEvent(IEnumerable<ScoreItem> formattedScores, int roundNumber) : base(default(TimeSpan))
        {
            FormattedScores = new List<ScoreItem>(formattedScores);
            RoundNumber = roundNumber;
        }
    }

    public class TrajectoryTimelineEvent : BlockTimelineEvent
    {
        private int _oldDistance;
        public int Distance { get; set; }

        /// <summary>
        /// Start and end are fixed from DateTime.Now when the event is built, offset by the
        /// trajectory delay and maximum duration.
        /// </summary>
        public TrajectoryTimelineEvent(StrokeWrapper stroke) : base(
            DateTime.Now + TrajectoryConstants.LiveTrajectoryAnimationDelay,
            DateTime.Now + TrajectoryConstants.LiveTrajectoryMaxAnimationDuration)
        {
            Id = stroke.Id;
        }

        /// <summary>
        /// Returns true once per change of Distance since the last call. Because _oldDistance
        /// starts at 0, setting Distance to 0 first is never reported, while a first value of 150
        /// is.
        /// </summary>
        public override bool Updated(DateTime now)
        {
            if (Distance != _oldDistance)
            {
                _oldDistance = Distance;
                return true;
            }

            return false;
        }
    }
}
