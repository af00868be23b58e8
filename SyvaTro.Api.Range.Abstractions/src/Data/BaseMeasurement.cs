/*
 * Flat measurement record for one ball flight, with each value typed by quantity and unit: time in
 * seconds, speed in meters per second, lengths in meters, angles in degrees and spin in
 * revolutions per minute. Every scalar measure is nullable, so a value the source did not supply
 * stays null rather than becoming zero. ProMeasurement derives from this class and copies most of
 * these properties from an IMeasurement.
 */
using System;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class BaseMeasurement: IMeasurement
	{
		public Guid? Id { get; set; }
        public DateTime Time { get; set; }
        public string Kind { get; set; }

        public Measure<Time, Seconds>? HangTime { get; set; }
        public Measure<Speed, MetersPerSecond>? BallSpeed { get; set; }
        public Measure<Length, Meters>? MaxHeight { get; set; }
        public Measure<Length, Meters>? Carry { get; set; }
        public Measure<Length, Meters>? Total { get; set; }
        public Measure<Length, Meters>? CarrySide { get; set; }
        public Measure<Length, Meters>? TotalSide { get; set; }
        public Measure<Angle, Degrees>? LandingAngle { get; set; }
        public Measure<Angle, Degrees>? LaunchAngle { get; set; }
        public Measure<Angle, Degrees>? LaunchDirection { get; set; }
        public Measure<Length, Meters>? LastData { get; set; }
        public string[] ReducedAccuracy { get; set; }
        public BallTrajectory[] BallTrajectory { get; set; }

        public Guid? MessageId { get; set; }
        public Measure<Length, Meters>? CarryActual { get; set; }
        public Measure<Length, Meters>? CarrySideActual { get; set; }
        public Measure<Length, Meters>? TargetDistance { get; set; }
        public Measure<RotationalSpeed, RevolutionsPerMinute>? BallSpin { get; set; }
        public Vector3D<Speed, MetersPerSecond> BallVelocity { get; set; }
	}
}
