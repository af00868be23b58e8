/*
 * Declares a new-live-trajectory pub-sub event whose payload is a LiveTrajectory.
 */
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class LiveTrajectoryNewEvent : TacPubSubEvent<LiveTrajectory>
    {
    }
}
