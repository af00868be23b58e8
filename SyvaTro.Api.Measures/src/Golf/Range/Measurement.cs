/*
 * Describes one range shot as a serializable record: a required time and kind plus optional,
 * unit-typed measures of flight, landing and spin, with an optional sampled trajectory and a
 * velocity vector.
 */
using System;
using Newtonsoft.Json;
#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Range
{
	public class Measurement : IMeasurement
	{
		public virtual Nullable<Guid> Id { get; set; }
		
		/// <summary>
		/// Required.Always makes Json.NET reject input where Time is missing or null, rather than
		/// fall back to a default.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public virtual DateTime Time { get; set; }
		
		/// <summary>
		/// As with Time, deserialization fails if Kind is absent or null.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public virtual String Kind { get; set; }
		
		/// <summary>
		/// The unit parameter fixes the stored unit, here meters; the nullable type lets an
		/// unreported value stay null instead of reading as zero.
		/// </summary>
		public virtual Measure<Units.Length, Units.Meters>? Carry { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? Total { get; set; }
		
		public virtual Measure<Units.Speed, Units.MetersPerSecond>? BallSpeed { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? MaxHeight { get; set; }
		
		public virtual Measure<Units.Angle, Units.Degrees>? LaunchAngle { get; set; }
		
		/// <summary>
		/// Launch direction in degrees
		/// </summary>
		public virtual Measure<Units.Angle, Units.Degrees>? LaunchDirection { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? CarrySide { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? TargetDistance { get; set; }
		
		public virtual Measure<Units.Time, Units.Seconds>? HangTime { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? TotalSide { get; set; }
		
		public virtual Measure<Units.Angle, Units.Degrees>? LandingAngle { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? LastData { get; set; }
		
		public virtual String[] ReducedAccuracy { get; set; }
		
		public virtual BallTrajectory[] BallTrajectory { get; set; }
		
		public virtual Nullable<Guid> MessageId { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? CarryActual { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? CarrySideActual { get; set; }
		
		/// <summary>
		/// Spin is kept in revolutions per minute, unlike the SI units used for the speed and
		/// length measures.
		/// </summary>
		public virtual Measure<Units.RotationalSpeed, Units.RevolutionsPerMinute>? BallSpin { get; set; }
		
		public virtual Vector3D<Units.Speed, Units.MetersPerSecond> BallVelocity { get; set; }
	}
}

#pragma warning restore 1591
