/*
 * RangeTrajectory adds an actual time-interval array to Trajectory. RangeMeasurement adds message
 * id, actual carry and side in meters, a velocity array, target distance, spin in rpm and
 * RangeTrajectory entries to Measurement. Stroke converts its raw measurement JSON into this type.
 */
using System;
using SyvaTro.Api.Data;
using SyvaTro.Api.Data.Golf;

namespace SyvaTro.Api.Range.Abstractions.Data
{
    public class RangeTrajectory: Trajectory
    {
        public double[] TimeIntervalActual { get; set; }
    }

    public class RangeMeasurement : Measurement
    {
        public Guid MessageId { get; set; }

        [Unit("m")]
        public double? CarryActual { get; set; }

        [Unit("m")]
        public double? CarrySideActual { get; set; }

        public double[] BallVelocity { get; set; }

        public double? TargetDistance { get; set; }

        [Unit("rpm")]
        public double? BallSpin { get; set; }

        public RangeTrajectory[] BallTrajectory { get; set; }
    }
}
