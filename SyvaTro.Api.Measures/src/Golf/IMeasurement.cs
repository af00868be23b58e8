/*
 * Defines the contract for one golf shot measurement: identity and timing, tee and target
 * positions, trajectory arrays, and nullable measures that each carry a MeasureProperty attribute.
 * The attribute gives every measure a MeasureCategory of Club, Launch or Flight, an integer and
 * two flags. Across all 33 tagged members the integers run from 0 to 32 with no repeats. Values
 * are kept in base units such as meters, meters per second, degrees and revolutions per minute, as
 * in the American football model. Unlike that model, Kind here is a plain settable string rather
 * than one derived from a type string.
 */
using Newtonsoft.Json;


using System;

using Newtonsoft.Json.Linq;


using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures.Golf
{
    public interface IMeasurement
    {
        Guid Id { get; set; }

        DateTime Time { get; set; }

        string Kind { get; set; }

        Vector3D<Length, Meters> TeePosition { get; set; }

        Vector3D<Length, Meters>? TargetPosition { get; set; }

        string PlayerDexterity { get; set; }

        string[] ReducedAccuracy { get; set; }

        /// <summary>
        /// Club members take 0 to 9, 25 to 29, 31 and 32. Launch takes 10 to 15, and Flight takes
        /// 16 to 24 and 30, so no category holds one contiguous block of numbers.
        /// </summary>
        [MeasureProperty(MeasureCategory.Club, 1, false, false)]
        Measure<Angle, Degrees>? AttackAngle { get; set; }

        [MeasureProperty(MeasureCategory.Club, 2, false, false)]
        Measure<Angle, Degrees>? ClubPath { get; set; }

        [MeasureProperty(MeasureCategory.Club, 0, false, false)]
        Measure<Speed, MetersPerSecond>? ClubSpeed { get; set; }

        /// <summary>
        /// The second flag is true on exactly the members numbered 25 to 32: this one, DynamicLie,
        /// ImpactHeight, ImpactOffset, LowPointHeight, LowPointSide, SwingRadius and LandingHeight.
        /// </summary>
        [MeasureProperty(MeasureCategory.Club, 29, false, true)]
        Measure<Angle, Degrees>? DPlaneTilt { get; set; }

        [MeasureProperty(MeasureCategory.Club, 27, false, true)]
        Measure<Angle, Degrees>? DynamicLie { get; set; }

        [MeasureProperty(MeasureCategory.Club, 3, false, false)]
        Measure<Angle, Degrees>? DynamicLoft { get; set; }

        [MeasureProperty(MeasureCategory.Club, 4, false, false)]
        Measure<Angle, Degrees>? FaceAngle { get; set; }

        [MeasureProperty(MeasureCategory.Club, 6, false, false)]
        Measure<Angle, Degrees>? FaceToPath { get; set; }

        BallTrajectory[] BallTrajectory { get; set; }

        BallPositions[] BallPositions { get; set; }

        ClubTrajectory[] ClubTrajectory { get; set; }

        [MeasureProperty(MeasureCategory.Club, 26, false, true)]
        Measure<Length, Meters>? ImpactHeight { get; set; }

        [MeasureProperty(MeasureCategory.Club, 25, false, true)]
        Measure<Length, Meters>? ImpactOffset { get; set; }

        [MeasureProperty(MeasureCategory.Club, 9, false, false)]
        Measure<Length, Meters>? LowPointDistance { get; set; }

        [MeasureProperty(MeasureCategory.Club, 31, false, true)]
        Measure<Length, Meters>? LowPointHeight { get; set; }

        [MeasureProperty(MeasureCategory.Club, 32, false, true)]
        Measure<Length, Meters>? LowPointSide { get; set; }

        [MeasureProperty(MeasureCategory.Club, 5, false, false)]
        Measure<Angle, Degrees>? SpinLoft { get; set; }

        [MeasureProperty(MeasureCategory.Club, 8, false, false)]
        Measure<Angle, Degrees>? SwingDirection { get; set; }

        [MeasureProperty(MeasureCategory.Club, 7, false, false)]
        Measure<Angle, Degrees>? SwingPlane { get; set; }

        [MeasureProperty(MeasureCategory.Club, 28, false, true)]
        Measure<Length, Meters>? SwingRadius { get; set; }

        /// <summary>
        /// The first flag is set only on Launch and Flight members: BallSpeed, SmashFactor,
        /// LaunchAngle and SpinRate, plus the Flight members numbered 16 to 23. LaunchDirection,
        /// SpinAxis, LastData and LandingHeight leave it false.
        /// </summary>
        [MeasureProperty(MeasureCategory.Launch, 10, true, false)]
        Measure<Speed, MetersPerSecond>? BallSpeed { get; set; }

        [MeasureProperty(MeasureCategory.Launch, 12, true, false)]
        Measure<Angle, Degrees>? LaunchAngle { get; set; }

        [MeasureProperty(MeasureCategory.Launch, 13, false, false)]
        Measure<Angle, Degrees>? LaunchDirection { get; set; }

        /// <summary>
        /// The only measure here whose quantity is Unitless, expressed as a Factor.
        /// </summary>
        [MeasureProperty(MeasureCategory.Launch, 11, true, false)]
        Measure<Unitless, Factor>? SmashFactor { get; set; }

        [MeasureProperty(MeasureCategory.Launch, 15, false, false)]
        Measure<Angle, Degrees>? SpinAxis { get; set; }

        [MeasureProperty(MeasureCategory.Launch, 14, true, false)]
        Measure<RotationalSpeed, RevolutionsPerMinute>? SpinRate { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 17, true, false)]
        Measure<Length, Meters>? Carry { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 19, true, false)]
        Measure<Length, Meters>? CarrySide { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 22, true, false)]
        Measure<Length, Meters>? Curve { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 23, true, false)]
        Measure<Time, Seconds>? HangTime { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 21, true, false)]
        Measure<Angle, Degrees>? LandingAngle { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 30, false, true)]
        Measure<Length, Meters>? LandingHeight { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 24, false, false)]
        Measure<Length, Meters>? LastData { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 16, true, false)]
        Measure<Length, Meters>? MaxHeight { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 18, true, false)]
        Measure<Length, Meters>? Total { get; set; }

        [MeasureProperty(MeasureCategory.Flight, 20, true, false)]
        Measure<Length, Meters>? TotalSide { get; set; }
    }
}
