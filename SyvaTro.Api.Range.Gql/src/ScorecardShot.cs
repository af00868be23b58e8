/*
 * Records one shot within a hole: its number, club, distance, lies and result, and Position values
 * for the launch, aim, final and drop points.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class ScorecardShot
    {
        [JsonProperty(PropertyName = "shotNumber")]
        public int? shotNumber { get; set; }

        [JsonProperty(PropertyName = "launchLie")]
        public string launchLie { get; set; }

        [JsonProperty(PropertyName = "total")]
        public float? total { get; set; }

        [JsonProperty(PropertyName = "club")]
        public string club { get; set; }

        /// <summary>
        /// Every point uses the Position type, and any of them may be null.
        /// </summary>
        [JsonProperty(PropertyName = "launchPosition")]
        public Position launchPosition { get; set; }

        [JsonProperty(PropertyName = "aimPoint")]
        public Position aimPoint { get; set; }

        [JsonProperty(PropertyName = "finalLie")]
        public string finalLie { get; set; }

        [JsonProperty(PropertyName = "finalPosition")]
        public Position finalPosition { get; set; }

        [JsonProperty(PropertyName = "shotResult")]
        public string shotResult { get; set; }

        /// <summary>
        /// shotsToAdd is a nullable count kept apart from shotNumber; whether and how it changes a
        /// hole score is not decided in this class.
        /// </summary>
        [JsonProperty(PropertyName = "shotsToAdd")]
        public int? shotsToAdd { get; set; }

        [JsonProperty(PropertyName = "dropPosition")]
        public Position dropPosition { get; set; }
    }
}
