/*
 * Payloads for lane notifications: the old and new end times from which the lane computes its
 * shift, and the wrapper raised on start, update and end.
 */
using System;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Models
{
    public class TimelineEventEndTimeUpdatedArgs
    {
        public DateTime OldEndTime { get; set; }
        public DateTime NewEndTime { get; set; }
    }

    public class TimelineEventArgs : EventArgs
    {
        public ITimelineEvent TimelineEvent { get; }

        public TimelineEventArgs(ITimelineEvent timelineEvent)
        {
            TimelineEvent = timelineEvent;
        }
    }
}
