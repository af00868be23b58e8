/*
 * Declares a pub-sub event whose payload bundles a stroke with two DateTime values, the carry end
 * and the total end time; all three properties are freely settable.
 */
using System;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class LiveTrajectoryExpectedCompletionEventArgs
    {
        public StrokeWrapper Stroke { get; set; }
        public DateTime CarryEndTime { get; set; }
        public DateTime TotalEndTime { get; set; }
    }

    public class LiveTrajectoryExpectedCompletionEvent : TacPubSubEvent<LiveTrajectoryExpectedCompletionEventArgs>
    {
    }
}
