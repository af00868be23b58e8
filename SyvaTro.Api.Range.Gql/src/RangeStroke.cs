/*
 * Holds one stroke hit at a range bay: bay and target identity, positions given as float lists,
 * the club, status flags, the player, and up to three separate measurements of the same stroke.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace SyvaTro.Api.Range.Gql
{
    public class RangeStroke
    {
        [JsonProperty(PropertyName = "time")]
        public string time { get; set; }

        [JsonProperty(PropertyName = "dbId")]
        public string dbId { get; set; }

        [JsonProperty(PropertyName = "bayName")]
        public string bayName { get; set; }

        [JsonProperty(PropertyName = "bayType")]
        public string bayType { get; set; }

        /// <summary>
        /// Positions are plain float lists with no length check here, so consumers cannot assume a
        /// fixed number of coordinates or that a list is present.
        /// </summary>
        [JsonProperty(PropertyName = "bayPosition")]
        public List<float> bayPosition { get; set; }

        [JsonProperty(PropertyName = "isDynamicBay")]
        public bool? isDynamicBay { get; set; }

        /// <summary>
        /// isDeleted and isSimulated are plain bools, unlike the nullable isDynamicBay, so a
        /// missing field reads as false and cannot be told apart from an explicit false.
        /// </summary>
        [JsonProperty(PropertyName = "isDeleted")]
        public bool isDeleted { get; set; }

        [JsonProperty(PropertyName = "targetPosition")]
        public List<float> targetPosition { get; set; }

        [JsonProperty(PropertyName = "targetId")]
        public string targetId { get; set; }

        [JsonProperty(PropertyName = "club")]
        public string club { get; set; }

        [JsonProperty(PropertyName = "teePosition")]
        public List<float> teePosition { get; set; }

        [JsonProperty(PropertyName = "isSimulated")]
        public bool isSimulated { get; set; }

        /// <summary>
        /// The three measurements share one type, and each may be null independently of the others.
        /// </summary>
        [JsonProperty(PropertyName = "measurement")]
        public RangeStrokeMeasurement measurement { get; set; }

        [JsonProperty(PropertyName = "siteMeasurement")]
        public RangeStrokeMeasurement siteMeasurement { get; set; }

        [JsonProperty(PropertyName = "proBallMeasurement")]
        public RangeStrokeMeasurement proBallMeasurement { get; set; }

        [JsonProperty(PropertyName = "player")]
        public TrackerMessagePlayer player { get; set; }
    }
}
