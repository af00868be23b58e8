/*
 * Base for timeline block events that carry a start and an end transform animation. Its
 * constructors pass an estimated duration, or a start and end time, to the base block, and Updated
 * always returns false.
 */
using System;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;
using Xam.Animations;

namespace SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents
{
    public abstract class AnimatingBlockTimelineEvent : BlockTimelineEvent
    {
        public AnimatingBlockTimelineEvent()
        {
        }

        public AnimatingBlockTimelineEvent(TimeSpan estimatedDuration) : base(estimatedDuration)
        {

        }

        public AnimatingBlockTimelineEvent(DateTime start, DateTime end) : base(start, end)
        {

        }

        public TransformAnimation StartAnimation { get; set; }

        public TransformAnimation EndAnimation { get; set; }

        public override bool Updated(DateTime now)
        {
            return false;
        }
    }
}
