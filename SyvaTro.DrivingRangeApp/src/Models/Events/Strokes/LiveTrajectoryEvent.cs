/*
 * Declares a pub-sub event whose payload is a LiveTrajectory from the range API.
 */
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class LiveTrajectoryEvent : TacPubSubEvent<LiveTrajectory>
    {
    }
}
