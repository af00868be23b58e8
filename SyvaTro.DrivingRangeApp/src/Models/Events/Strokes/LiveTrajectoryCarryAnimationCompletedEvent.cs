/*
 * Declares a carry-animation-completed pub-sub event whose payload is a StrokeWrapper.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class LiveTrajectoryCarryAnimationCompletedEvent : TacPubSubEvent<StrokeWrapper>
    {
    }
}
