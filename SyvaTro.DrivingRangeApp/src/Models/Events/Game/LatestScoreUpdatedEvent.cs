/*
 * Declares an event with a player's latest score. Its arguments hold a non-nullable Score and
 * TargetZone, the Target, the distance to the pin, the StrokeWrapper and an UpdateOfPreviousScore
 * flag.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class LatestScoreUpdatedEvent : TacPubSubEvent<LatestScoreUpdatedEventArgs> { }

    public class LatestScoreUpdatedEventArgs : GameEventArgs
    {
        public String PlayerId { get; set; }
        public Int32 Score { get; set; }
        public Int32 TargetZone { get; set; }
        public Target Target { get; set; }
        public double DistanceToPin { get; set; }
        public StrokeWrapper Stroke { get; set; }
        public Boolean UpdateOfPreviousScore { get; set; }
    }
}
