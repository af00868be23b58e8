using System;
using Newtonsoft.Json;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures.Soccer
{
    /// <summary>
    /// One measured kick. Every value is stored in a fixed unit; readers convert on demand through
    /// the extension methods.
    /// </summary>
    public class Measurement
    {
        [JsonProperty(Required = Required.Always)]
        public Guid Id { get; set; }
        [JsonProperty(Required = Required.Always)]
        public DateTime Time { get; set; }
        /// <summary>
        /// Serialized under the name "#Type". It holds the sport first and the kind after '/' or
        /// ':', as in "soccer/kick".
        /// </summary>
        [JsonProperty(PropertyName = "#Type", Required = Required.Default)]
        public string Type { get; set; }

        /// <summary>
        /// The part of Type before the first '/'.
        /// </summary>
        [JsonIgnore]
        public string TypeOfSport { get { return Type.Split('/')[0]; } }
        private string _kind;
        [JsonProperty(Required = Required.Default)]
        public string Kind
        {
            // A Kind that was set explicitly wins. Otherwise it is taken from Type, so
            // "soccer/kick" gives "kick". With no Type and no explicit Kind, the result is the
            // stored empty or null value.
            get
            {
                if (!String.IsNullOrEmpty(_kind))
                    return _kind;

                if (String.IsNullOrEmpty(Type))
                    return _kind;

                var parts = Type.Split('/', ':');
                return parts.Length > 1 ? parts[1] : _kind;
            }
            set { _kind = value; }
        }
        public string KickType { get; set; }
        /// <summary>
        /// The only vector here that is not nullable, so it always holds a value.
        /// </summary>
        public Vector3D<Length, Meters> KickLocation { get; set; }
        public Measure<Speed, MetersPerSecond>? BallSpeed { get; set; }
        public Measure<Angle, Degrees>? LaunchAngle { get; set; }
        public Measure<Angle, Degrees>? LaunchDirection { get; set; }
        public Measure<RotationalSpeed, RevolutionsPerMinute>? SpinRate { get; set; }
        public Measure<Length, Meters>? MaxHeight { get; set; }
        public Measure<Unitless, Factor>? GFactor { get; set; }
        public Measure<Angle, Degrees>? PullDirection { get; set; }
        public Measure<Angle, Degrees>? SpinAxis { get; set; }
        public Measure<Time, Seconds>? WallCrossingTime { get; set; }
        public Measure<Time, Seconds>? GoalCrossingTime { get; set; }
        public Measure<Time, Seconds>? LastMeasuredTime { get; set; }
        public Measure<Time, Seconds>? PhysicalWallHitTime { get; set; }
        public Measure<Time, Seconds>? HangTime { get; set; }
        public Vector3D<Length, Meters>? WallCrossingPosition { get; set; }
        public Vector3D<Length, Meters>? PhysicalWallHitPosition { get; set; }
        public bool PhysicalWallHit { get; set; }

        /// <summary>
        /// The height is the Y part of the crossing position, and it is null when there is no
        /// position.
        /// </summary>
        public Measure<Length, Meters>? WallCrossingHeight => WallCrossingPosition?.Y;
        public Vector3D<Length, Meters>? GoalCrossingPosition { get; set; }

        
        /// <summary>
        /// ReducedAccuracy and BallTrajectory are arrays and may be null when not filled in.
        /// </summary>
        public string[] ReducedAccuracy { get; set; }
        public BallTrajectory[] BallTrajectory { get; set; }
    }

    /// <summary>
    /// Reads and writes Measurement values by a format key instead of by a property name.
    /// </summary>
    public static class MeasurementExtensions
    {
        /// <summary>
        /// Gets a value from the <paramref name="measurement"/> specified by the supplied format info string, and converts it using the unit from the supplied format info string
        /// </summary>
        /// <typeparam name="TQuantity">The type of Quantity the format info refers to</typeparam>
        /// <typeparam name="TUnit">The desired unit of measure for the value</typeparam>
        /// <param name="measurement">The measurement to get the value from</param>
        /// <param name="formatInfo">Formatting information string specifying how to read a value from the measurement</param>
        /// <returns>A value converted to the supplied unit if the format info specifies a property that can be formatted with this type; otherwise null</returns>
        public static Measure<TQuantity, TUnit>? GetProperty<TQuantity, TUnit>(this Measurement measurement, string formatInfo) where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new()
        {
            return MeasurePropertyExtensions.GetPropertyInternal<TQuantity, TUnit>(measurement, formatInfo);
        }

        /// <summary>
        /// Returns the raw number for the key with no unit applied, or null.
        /// </summary>
        public static double? GetProperty(this Measurement measurement, string formatInfo)
        {
            return MeasurePropertyExtensions.GetPropertyInternal(measurement, formatInfo);
        }


        /// <summary>
        /// Sets a value in the <paramref name="measurement"/> specified by the supplied format info string
        /// </summary>        
        /// <param name="measurement">The measurement to set the value for</param>
        /// <param name="formatInfo">Formatting information string specifying which value to set</param>
        /// <param name="value">The new value</param>
        public static void SetProperty(this Measurement measurement, string formatInfo, double? value)
        {
            // A null value is passed through as is, so the target value can be cleared.
            MeasurePropertyExtensions.SetPropertyInternal<double>(measurement, formatInfo, value);
        }

        public static void SetProperty<TQuantity, TUnit>(this Measurement measurement, string formatInfo, Vector3D<TQuantity, TUnit> value) where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new()
        {
            MeasurePropertyExtensions.SetPropertyInternal<Vector3D<TQuantity, TUnit>>(measurement, formatInfo, value);
        }
        public static void SetProperty<TQuantity, TUnit>(this Measurement measurement, string formatInfo, Measure<TQuantity, TUnit> value) where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new()
        {
            MeasurePropertyExtensions.SetPropertyInternal<Measure<TQuantity, TUnit>>(measurement, formatInfo, value);
        }
    }
}
