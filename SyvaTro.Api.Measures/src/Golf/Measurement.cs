/*
 * A mutable data record of one golf shot, implementing IMeasurement. Values carry their units in
 * the type: metres, degrees, metres per second, seconds and rpm, with smash factor unitless. Every
 * member is virtual, so a derived class can override any property. The Golf Formatting tables,
 * typed on IMeasurement, convert these values to display units.
 */
using System;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures.Golf
{
    /// <summary>
    /// The golf shot record as read from JSON; each value is null when it was not measured.
    /// </summary>
    public class Measurement : IMeasurement
    {
        public virtual Guid Id { get; set; }

        public virtual DateTime Time { get; set; }

        public virtual string Kind { get; set; }

        /// <summary>
        /// Unlike TargetPosition, not nullable, so a shot without a tee position reads as the
        /// default vector.
        /// </summary>
        public virtual Vector3D<Length, Meters> TeePosition { get; set; }

        public virtual Vector3D<Length, Meters>? TargetPosition { get; set; }

        /// <summary>
        /// A free string; nothing here checks its value.
        /// </summary>
        public virtual string PlayerDexterity { get; set; }

        /// <summary>
        /// Arrays and strings have no default, so an unset one is null rather than empty.
        /// </summary>
        public virtual string[] ReducedAccuracy { get; set; }

        /// <summary>
        /// Each nullable measure reads null until set; callers must test HasValue before Value.
        /// </summary>
        public virtual Measure<Angle, Degrees>? AttackAngle { get; set; }

        public virtual Measure<Angle, Degrees>? ClubPath { get; set; }

        public virtual Measure<Speed, MetersPerSecond>? ClubSpeed { get; set; }

        public virtual Measure<Angle, Degrees>? DPlaneTilt { get; set; }

        public virtual Measure<Angle, Degrees>? DynamicLie { get; set; }

        public virtual Measure<Angle, Degrees>? DynamicLoft { get; set; }

        public virtual Measure<Angle, Degrees>? FaceAngle { get; set; }

        public virtual Measure<Angle, Degrees>? FaceToPath { get; set; }

        /// <summary>
        /// The three trajectory arrays may be null; check before iterating.
        /// </summary>
        public virtual BallTrajectory[] BallTrajectory { get; set; }

        public virtual BallPositions[] BallPositions { get; set; }

        public virtual ClubTrajectory[] ClubTrajectory { get; set; }

        public virtual Measure<Length, Meters>? ImpactHeight { get; set; }

        public virtual Measure<Length, Meters>? ImpactOffset { get; set; }

        public virtual Measure<Length, Meters>? LowPointDistance { get; set; }

        public virtual Measure<Length, Meters>? LowPointHeight { get; set; }

        public virtual Measure<Length, Meters>? LowPointSide { get; set; }

        public virtual Measure<Angle, Degrees>? SpinLoft { get; set; }

        public virtual Measure<Angle, Degrees>? SwingDirection { get; set; }

        public virtual Measure<Angle, Degrees>? SwingPlane { get; set; }

        public virtual Measure<Length, Meters>? SwingRadius { get; set; }

        public virtual Measure<Speed, MetersPerSecond>? BallSpeed { get; set; }

        public virtual Measure<Angle, Degrees>? LaunchAngle { get; set; }

        public virtual Measure<Angle, Degrees>? LaunchDirection { get; set; }

        /// <summary>
        /// The only unitless value, expressed as a Factor.
        /// </summary>
        public virtual Measure<Unitless, Factor>? SmashFactor { get; set; }

        public virtual Measure<Angle, Degrees>? SpinAxis { get; set; }

        public virtual Measure<RotationalSpeed, RevolutionsPerMinute>? SpinRate { get; set; }

        public virtual Measure<Length, Meters>? Carry { get; set; }

        public virtual Measure<Length, Meters>? CarrySide { get; set; }

        public virtual Measure<Length, Meters>? Curve { get; set; }

        public virtual Measure<Time, Seconds>? HangTime { get; set; }

        public virtual Measure<Angle, Degrees>? LandingAngle { get; set; }

        public virtual Measure<Length, Meters>? LandingHeight { get; set; }

        /// <summary>
        /// A length like Carry, not a time or a flag.
        /// </summary>
        public virtual Measure<Length, Meters>? LastData { get; set; }

        public virtual Measure<Length, Meters>? MaxHeight { get; set; }

        public virtual Measure<Length, Meters>? Total { get; set; }

        public virtual Measure<Length, Meters>? TotalSide { get; set; }
    }
}
