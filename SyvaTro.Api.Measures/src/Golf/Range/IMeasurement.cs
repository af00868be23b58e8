/*
 * Every measured quantity is an optional Measure whose type fixes the unit it is stored in:
 * meters, meters per second, degrees, seconds or revolutions per minute. Conversion to a display
 * unit therefore happens only when a value is read.
 */
using System;
#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Range
{
	/// <summary>
	/// The range reading as its users see it; Measurement here and the range clients' own
	/// measurement classes implement it.
	/// </summary>
	public interface IMeasurement
	{
		/// <summary>
		/// This is nullable here, whereas the soccer Measurement requires an Id.
		/// </summary>
		Nullable<Guid> Id { get; set; }
		
		DateTime Time { get; set; }
		
		String Kind { get; set; }
		
		Measure<Units.Length, Units.Meters>? Carry { get; set; }
		
		Measure<Units.Length, Units.Meters>? Total { get; set; }
		
		Measure<Units.Speed, Units.MetersPerSecond>? BallSpeed { get; set; }
		
		Measure<Units.Length, Units.Meters>? MaxHeight { get; set; }
		
		Measure<Units.Angle, Units.Degrees>? LaunchAngle { get; set; }
		
		Measure<Units.Angle, Units.Degrees>? LaunchDirection { get; set; }
		
		Measure<Units.Length, Units.Meters>? CarrySide { get; set; }
		
		Measure<Units.Length, Units.Meters>? TargetDistance { get; set; }
		
		Measure<Units.Time, Units.Seconds>? HangTime { get; set; }
		
		Measure<Units.Length, Units.Meters>? TotalSide { get; set; }
		
		Measure<Units.Angle, Units.Degrees>? LandingAngle { get; set; }
		
		Measure<Units.Length, Units.Meters>? LastData { get; set; }
		
		String[] ReducedAccuracy { get; set; }
		
		BallTrajectory[] BallTrajectory { get; set; }
		
		Nullable<Guid> MessageId { get; set; }
		
		Measure<Units.Length, Units.Meters>? CarryActual { get; set; }
		
		Measure<Units.Length, Units.Meters>? CarrySideActual { get; set; }
		
		Measure<Units.RotationalSpeed, Units.RevolutionsPerMinute>? BallSpin { get; set; }
		
		/// <summary>
		/// Unlike the other quantities, this vector is not nullable, so an implementation always
		/// has a velocity to return.
		/// </summary>
		Vector3D<Units.Speed, Units.MetersPerSecond> BallVelocity { get; set; }
	}
}

#pragma warning restore 1591
