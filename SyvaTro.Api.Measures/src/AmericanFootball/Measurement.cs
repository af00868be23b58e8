/*
 * Models one American football kick measurement, read from and written to JSON with
 * Newtonsoft.Json, plus string-keyed extension methods that pass straight through to
 * MeasurePropertyExtensions. Sport, kind and version are parsed from the Type string on each read,
 * so those computed properties are not serialized and need Type to be set. Measures are kept in
 * base units (meters, meters per second, degrees, revolutions per minute, seconds), and conversion
 * for display is left to a format info such as Formatting.Us.
 */
using System;
using Newtonsoft.Json;
using SyvaTro.Api.Measures.Units;
using Angle = SyvaTro.Api.Measures.Units.Angle;
using Length = SyvaTro.Api.Measures.Units.Length;
using Speed = SyvaTro.Api.Measures.Units.Speed;
using Time = SyvaTro.Api.Measures.Units.Time;

namespace SyvaTro.Api.Measures.AmericanFootball
{
    public static class MeasurementExtensions
    {
        /// <summary>
        /// Forwards the measurement and the string unchanged to the shared internal reader. This
        /// generic form returns a typed measure, while the overload below returns a bare double.
        /// </summary>
        public static Measure<TQuantity, TUnit>? GetProperty<TQuantity, TUnit>(this Measurement measurement, string formatInfo)
            where TQuantity : SyvaTro.Api.Measures.Units.IQuantity
            where TUnit : Unit<TQuantity>, new()
        {
            return MeasurePropertyExtensions.GetPropertyInternal<TQuantity, TUnit>(measurement, formatInfo);
        }

        public static double? GetProperty(this Measurement measurement, string formatInfo)
        {
            return MeasurePropertyExtensions.GetPropertyInternal(measurement, formatInfo);
        }

        /// <summary>
        /// Each setter also forwards its arguments unchanged. This one passes double as the type
        /// argument, while the generic setters let the compiler infer it from the vector or measure
        /// argument.
        /// </summary>
        public static void SetProperty(this Measurement measurement, string formatInfo, double? value)
        {
            MeasurePropertyExtensions.SetPropertyInternal<double>(measurement, formatInfo, value);
        }

        public static void SetProperty<TQuantity, TUnit>(this Measurement measurement, string formatInfo, Vector3D<TQuantity, TUnit> value)
            where TQuantity : SyvaTro.Api.Measures.Units.IQuantity
            where TUnit : Unit<TQuantity>, new()
        {
            MeasurePropertyExtensions.SetPropertyInternal(measurement, formatInfo, value);
        }

        public static void SetProperty<TQuantity, TUnit>(this Measurement measurement, string formatInfo, Measure<TQuantity, TUnit> value)
           where TQuantity : SyvaTro.Api.Measures.Units.IQuantity
           where TUnit : Unit<TQuantity>, new()
        {
            MeasurePropertyExtensions.SetPropertyInternal(measurement, formatInfo, value);
        }
    }

    public class Measurement
    {
        /// <summary>
        /// Required.Always makes deserialization throw a JsonSerializationException when Id or Time
        /// is missing, instead of leaving Guid.Empty or DateTime.MinValue.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public Guid Id { get; set; }

        [JsonProperty(Required = Required.Always)]
        public DateTime Time { get; set; }

        /// <summary>
        /// Mapped to the JSON key "#Type". Kind, TypeOfSport and TypeVersion all split this string,
        /// so each of them throws NullReferenceException when it is null.
        /// </summary>
        [JsonProperty("#Type")]
        public string Type { get; set; }

        /// <summary>
        /// Takes the second segment after splitting on both '/' and ':', so "a/b:3" gives "b"; a
        /// Type with no separator gives null.
        /// </summary>
        [JsonIgnore]
        public string Kind
        {
            get
            {
                // Because ':' is also a separator, a Type with no '/' still yields a Kind: "a:3"
                // splits to ["a", "3"] and returns "3".
                var parts = Type.Split('/', ':');
                return parts.Length > 1 ? parts[1] : null;
            }
        }

        /// <summary>
        /// Takes everything before the first '/', or the whole Type when it has none: "a/b:3" gives
        /// "a", and "a:3" gives "a:3".
        /// </summary>
        [JsonIgnore]
        public string TypeOfSport => Type.Split('/')[0];

        [JsonIgnore]
        public int TypeVersion
        {
            get
            {
                int result;
                // Needs a ':' in Type, because index 1 is read without a length check. Only the
                // text between the first and second ':' is parsed: "a/b:3" gives 3, "a/b:3:4" also
                // gives 3, and "a/b:x" gives -1.
                return int.TryParse(Type.Split(':')[1], out result) ? result : -1;
            }
        }

        public Measure<SyvaTro.Api.Measures.Units.Speed, SyvaTro.Api.Measures.Units.MetersPerSecond>? BallSpeed { get; set; }

        public Measure<Angle, Degrees>? LaunchAngle { get; set; }

        public Measure<Angle, Degrees>? LaunchDirectionRelative { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.RotationalSpeed, SyvaTro.Api.Measures.Units.RevolutionsPerMinute>? SpinRate { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? MaxHeight { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? AttemptDistance { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Time, SyvaTro.Api.Measures.Units.Seconds>? HangTime { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? Length { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? ProjectedFieldGoalPlaneCrossingSide { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, Meters>? LengthSide { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, Meters>? Movement { get; set; }

        public string[] ReducedAccuracy { get; set; }

        public Vector3D<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters> KickLocation { get; set; }

        public Measurement()
        {
        }

        public Vector3D<Length, Meters>? FieldGoalPosition { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? ProjectedFieldGoalRange { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? WallCrossingHeight { get; set; }

        public BallTrajectory[] BallTrajectory { get; set; }

        /// <summary>
        /// A plain bool, so it reads as false when absent from the JSON, while FieldGoalHitPost,
        /// IsTouchback and OutOfBounds stay null. IsFieldGoalShortOfGoalPlane behaves the same way
        /// as this one.
        /// </summary>
        public bool FieldGoalIsGood { get; set; }

        public bool? FieldGoalHitPost { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? ClearanceHeight { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? ClearanceSide { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Time, SyvaTro.Api.Measures.Units.Seconds> FieldGoalTime { get; set; }

        public bool IsFieldGoalShortOfGoalPlane { get; set; }

        public Vector3D<Length, Meters>? LandingPosition { get; set; }

        public bool? IsTouchback { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>? StartingFieldPosition { get; set; }

        public bool? OutOfBounds { get; set; }

        public Vector3D<Length, Meters>? BoundaryCrossingPosition { get; set; }

        public Measure<SyvaTro.Api.Measures.Units.Time, SyvaTro.Api.Measures.Units.Seconds>? BoundaryCrossingTime { get; set; }
    }
}
