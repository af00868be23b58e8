using System;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Models
{
    /// <summary>
    /// Should be used to track events that happen over a duration, or that has a start and a stop.
    /// An way to describe them could be; "A block started at 18:03:12.6943, stopped at 18:04:12.1111, and lasted this duration = 00:00:59.4168"
    /// </summary>
    public abstract class BlockTimelineEvent : BaseTimelineEvent
    {
        public BlockTimelineEvent()
        {
        }

        public BlockTimelineEvent(TimeSpan estimatedDuration)
        {
            EstimatedDuration = estimatedDuration;
        }

        /// <summary>
        /// Setting EndTime through the property raises EndTimeUpdated. No lane is subscribed yet,
        /// so nothing is shifted.
        /// </summary>
        public BlockTimelineEvent(DateTime start, DateTime end)
        {
            StartTime = start;
            EndTime = end;
        }
    }
}
