/*
 * Stores the measured flight of one stroke: distances, side offsets, speeds, spin, angles,
 * trajectory points, landing positions and wind, all mapped to JSON by Newtonsoft.Json. Almost
 * every numeric field is a nullable float, so a value the sender left out stays null instead of
 * becoming zero, and arithmetic on these fields has to check for null first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class RangeStrokeMeasurement
    {
        [JsonProperty(PropertyName = "total")]
        public float? total { get; set; }

        [JsonProperty(PropertyName = "carry")]
        public float? carry { get; set; }

        [JsonProperty(PropertyName = "carryActual")]
        public float? carryActual { get; set; }

        [JsonProperty(PropertyName = "carrySide")]
        public float? carrySide { get; set; }

        [JsonProperty(PropertyName = "carrySideActual")]
        public float? carrySideActual { get; set; }

        /// <summary>
        /// clone has this same type, so a measurement can hold another measurement, which can hold
        /// one in turn; the depth is whatever the JSON contains.
        /// </summary>
        [JsonProperty(PropertyName = "clone")]
        public RangeStrokeMeasurement clone { get; set; }

        /// <summary>
        /// isValidMeasurement is a plain bool, so when the field is absent it reads false unless
        /// the sender sets it.
        /// </summary>
        [JsonProperty(PropertyName = "isValidMeasurement")]
        public bool isValidMeasurement { get; set; }

        [JsonProperty(PropertyName = "messageId")]
        public string messageId { get; set; }

        [JsonProperty(PropertyName = "ballSpeed")]
        public float? ballSpeed { get; set; }

        [JsonProperty(PropertyName = "maxHeight")]
        public float? maxHeight { get; set; }

        [JsonProperty(PropertyName = "ballSpin")]
        public float? ballSpin { get; set; }

        [JsonProperty(PropertyName = "ballSpinEffective")]
        public float? ballSpinEffective { get; set; }

        [JsonProperty(PropertyName = "spinAxis")]
        public float? spinAxis { get; set; }

        [JsonProperty(PropertyName = "launchAngle")]
        public float? launchAngle { get; set; }

        [JsonProperty(PropertyName = "lastData")]
        public float? lastData { get; set; }

        [JsonProperty(PropertyName = "launchDirection")]
        public float? launchDirection { get; set; }

        [JsonProperty(PropertyName = "landingAngle")]
        public float? landingAngle { get; set; }

        [JsonProperty(PropertyName = "totalSide")]
        public float? totalSide { get; set; }

        [JsonProperty(PropertyName = "reducedAccuracy")]
        public List<string> reducedAccuracy { get; set; }

        /// <summary>
        /// ballTrajectory holds StrokeTrajectory points and ballVelocity a float list; neither
        /// length is checked here.
        /// </summary>
        [JsonProperty(PropertyName = "ballTrajectory")]
        public List<StrokeTrajectory> ballTrajectory { get; set; }

        [JsonProperty(PropertyName = "ballVelocity")]
        public List<float> ballVelocity { get; set; }

        /// <summary>
        /// time and kind are strings in this class, not DateTimeOffset and ActivityKind as in the
        /// activity classes.
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public string time { get; set; }

        [JsonProperty(PropertyName = "kind")]
        public string kind { get; set; }

        [JsonProperty(PropertyName = "targetDistance")]
        public float? targetDistance { get; set; }

        [JsonProperty(PropertyName = "distanceFromPin")]
        public float? distanceFromPin { get; set; }

        [JsonProperty(PropertyName = "distanceFromPinActual")]
        public float? distanceFromPinActual { get; set; }

        [JsonProperty(PropertyName = "distanceFromPinTotal")]
        public float? distanceFromPinTotal { get; set; }

        [JsonProperty(PropertyName = "curve")]
        public float? curve { get; set; }

        [JsonProperty(PropertyName = "curveActual")]
        public float? curveActual { get; set; }

        [JsonProperty(PropertyName = "curveTotal")]
        public float? curveTotal { get; set; }

        /// <summary>
        /// The landingPossition names are spelled this way in both the C# property and the JSON
        /// name; the PropertyName string is what the wire format depends on, so it must stay
        /// unchanged even if a property is renamed.
        /// </summary>
        [JsonProperty(PropertyName = "landingPossitionCarry")]
        public List<float> landingPossitionCarry { get; set; }

        [JsonProperty(PropertyName = "landingPossitionCarryActual")]
        public List<float> landingPossitionCarryActual { get; set; }

        [JsonProperty(PropertyName = "landingPossitionTotal")]
        public List<float> landingPossitionTotal { get; set; }

        [JsonProperty(PropertyName = "windVelocity")]
        public List<float> windVelocity { get; set; }
    }
}
