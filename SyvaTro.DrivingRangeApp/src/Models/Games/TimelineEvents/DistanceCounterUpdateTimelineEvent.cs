/*
 * Timeline action that starts at the moment of construction, lasts one second and carries the
 * distance value for a counter.
 */
using System;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;

namespace SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents
{
    public class DistanceCounterUpdateTimelineEvent : ActionTimelineEvent
    {
        public int Distance { get; set; }

        public DistanceCounterUpdateTimelineEvent(int distance)
            : base(DateTime.Now, TimeSpan.FromSeconds(1))
        {
            this.Distance = distance;
        }
    }
}
