/*
 * Leaderboard overlay block of the given duration that fades in over two seconds at its start and
 * fades out over two seconds.
 */
using System;
using Xam.Animations;

namespace SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents
{
    public class LeaderBoardOverlayTimelineEvent : AnimatingBlockTimelineEvent
    {
        public LeaderBoardOverlayTimelineEvent(TimeSpan duration) : base(duration)
        {
            StartAnimation = Animations.FadeIn(TimeSpan.FromSeconds(2));
            EndAnimation = Animations.FadeOut(TimeSpan.FromSeconds(2));
        }
    }
}
