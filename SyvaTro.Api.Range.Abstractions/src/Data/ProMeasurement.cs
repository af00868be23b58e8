/*
 * Extends BaseMeasurement with club delivery, impact, low point, curve and spin measures, plus tee
 * and target positions and per-position ball and club data. It can be built empty, which suits
 * serialization, or from any IMeasurement through the copy constructor. That constructor assigns
 * each property the interface exposes, including the inherited ball-flight ones. ProStroke uses
 * this type for both its Measurement and its NormalizedMeasurement. Three array or vector
 * properties are marked so that Json.NET omits them when they are null, while the other nullable
 * measures are written as null.
 */
using Newtonsoft.Json;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Range.Abstractions.Data
{
    public class ProMeasurement : BaseMeasurement, IMeasurement
    {
        /// <summary>
        /// Declared with new as a non-nullable Guid, hiding BaseMeasurement's nullable Id. The two
        /// are separate properties: code holding the object as a BaseMeasurement reads the base Id,
        /// which the copy constructor leaves null.
        /// </summary>
        public new System.Guid Id { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore makes Json.NET leave this property out of its output when it is
        /// null, and skip a JSON null for it on read.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Vector3D<Length, Meters> TeePosition { get; set; }

        public Vector3D<Length, Meters>? TargetPosition { get; set; }

        public string PlayerDexterity { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public BallPositions[] BallPositions { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ClubTrajectory[] ClubTrajectory { get; set; }

        public Measure<Angle, Degrees>? AttackAngle { get; set; }
        public Measure<Angle, Degrees>? ClubPath { get; set; }
        public Measure<Speed, MetersPerSecond>? ClubSpeed { get; set; }
        public Measure<Angle, Degrees>? DPlaneTilt { get; set; }
        public Measure<Angle, Degrees>? DynamicLie { get; set; }
        public Measure<Angle, Degrees>? DynamicLoft { get; set; }
        public Measure<Angle, Degrees>? FaceAngle { get; set; }
        public Measure<Angle, Degrees>? FaceToPath { get; set; }
        public Measure<Length, Meters>? ImpactHeight { get; set; }
        public Measure<Length, Meters>? ImpactOffset { get; set; }
        public Measure<Length, Meters>? LowPointDistance { get; set; }
        public Measure<Length, Meters>? LowPointHeight { get; set; }
        public Measure<Length, Meters>? LowPointSide { get; set; }
        public Measure<Angle, Degrees>? SpinLoft { get; set; }
        public Measure<Angle, Degrees>? SwingDirection { get; set; }
        public Measure<Angle, Degrees>? SwingPlane { get; set; }
        public Measure<Length, Meters>? SwingRadius { get; set; }
        public Measure<Unitless, Factor>? SmashFactor { get; set; }
        public Measure<Angle, Degrees>? SpinAxis { get; set; }
        public Measure<RotationalSpeed, RevolutionsPerMinute>? SpinRate { get; set; }
        public Measure<Length, Meters>? Curve { get; set; }
        public Measure<Length, Meters>? LandingHeight { get; set; }
        
        /// <summary>
        /// Parameterless constructor that Json.NET uses by default when present; without it, the
        /// only public constructor would require an IMeasurement.
        /// </summary>
        public ProMeasurement()
        {
        }

        /// <summary>
        /// Copies property by property from measurement, so a null argument throws on the first
        /// access. MessageId, CarryActual, CarrySideActual, TargetDistance, BallSpin and
        /// BallVelocity are not assigned and keep their defaults. A property added to this class or
        /// its base is copied only if a line is added here.
        /// </summary>
        public ProMeasurement(IMeasurement measurement)
        {
            // Resolves to the non-nullable Id declared in this class, not the base one.
            this.Id = measurement.Id;
            this.Time = measurement.Time;
            this.Kind = measurement.Kind;
            this.HangTime = measurement.HangTime;
            this.BallSpeed = measurement.BallSpeed;
            this.MaxHeight = measurement.MaxHeight;
            this.Carry = measurement.Carry;
            this.Total = measurement.Total;
            this.CarrySide = measurement.CarrySide;
            this.TotalSide = measurement.TotalSide;
            this.LandingAngle = measurement.LandingAngle;
            this.LaunchAngle = measurement.LaunchAngle;
            this.LaunchDirection = measurement.LaunchDirection;
            this.LastData = measurement.LastData;
            this.ReducedAccuracy = measurement.ReducedAccuracy;
            this.BallTrajectory = measurement.BallTrajectory;
            this.TeePosition = measurement.TeePosition;
            this.TargetPosition = measurement.TargetPosition;
            this.PlayerDexterity = measurement.PlayerDexterity;
            this.BallPositions = measurement.BallPositions;
            this.ClubTrajectory = measurement.ClubTrajectory;
            this.AttackAngle = measurement.AttackAngle;
            this.ClubPath = measurement.ClubPath;
            this.ClubSpeed = measurement.ClubSpeed;
            this.DPlaneTilt = measurement.DPlaneTilt;
            this.DynamicLie = measurement.DynamicLie;
            this.DynamicLoft = measurement.DynamicLoft;
            this.FaceAngle = measurement.FaceAngle;
            this.FaceToPath = measurement.FaceToPath;
            this.ImpactHeight = measurement.ImpactHeight;
            this.ImpactOffset = measurement.ImpactOffset;
            this.LowPointDistance = measurement.LowPointDistance;
            this.LowPointHeight = measurement.LowPointHeight;
            this.LowPointSide = measurement.LowPointSide;
            this.SpinLoft = measurement.SpinLoft;
            this.SwingDirection = measurement.SwingDirection;
            this.SwingPlane = measurement.SwingPlane;
            this.SwingRadius = measurement.SwingRadius;
            this.SmashFactor = measurement.SmashFactor;
            this.SpinAxis = measurement.SpinAxis;
            this.SpinRate = measurement.SpinRate;
            this.Curve = measurement.Curve;
            this.LandingHeight = measurement.LandingHeight;
        }
    }
}
