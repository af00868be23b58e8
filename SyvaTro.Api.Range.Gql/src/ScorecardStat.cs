/*
 * Aggregates driving and fairway statistics for a scorecard: drive distance total, count, maximum
 * and average, counts of fairway hits, misses left and misses right, and greens in regulation.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class ScorecardStat
    {
        [JsonProperty(PropertyName = "driveTotal")]
        public float? driveTotal { get; set; }

        [JsonProperty(PropertyName = "driveCount")]
        public int? driveCount { get; set; }

        [JsonProperty(PropertyName = "driveMax")]
        public float? driveMax { get; set; }

        /// <summary>
        /// driveAverage is stored as sent rather than computed from driveTotal and driveCount, so a
        /// driveCount of zero needs no guard here.
        /// </summary>
        [JsonProperty(PropertyName = "driveAverage")]
        public float? driveAverage { get; set; }

        [JsonProperty(PropertyName = "fairwayHitFairway")]
        public int? fairwayHitFairway { get; set; }

        [JsonProperty(PropertyName = "fairwayHitLeft")]
        public int? fairwayHitLeft { get; set; }

        [JsonProperty(PropertyName = "fairwayHitRight")]
        public int? fairwayHitRight { get; set; }

        [JsonProperty(PropertyName = "greenInRegulation")]
        public int? greenInRegulation { get; set; }
    }
}
