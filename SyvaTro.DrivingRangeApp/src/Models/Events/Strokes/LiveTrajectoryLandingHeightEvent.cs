/*
 * Declares a pub-sub event whose payload pairs a trajectory Guid with a float landing height; both
 * properties are freely settable.
 */
using System;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class LiveTrajectoryLandingHeightEventArgs
    {
        public Guid TrajectoryId { get; set; }
        public float LandingHeight { get; set; }
    }

    public class LiveTrajectoryLandingHeightEvent : TacPubSubEvent<LiveTrajectoryLandingHeightEventArgs>
    {
    }
}
