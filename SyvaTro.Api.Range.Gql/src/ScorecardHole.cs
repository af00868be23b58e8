/*
 * Holds one hole of a scorecard: its number and played flag, layout values such as distance, par
 * and stroke index, the several scores, counts such as putts and mulligans, the shots hit, media
 * and the pin position.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class ScorecardHole
    {
        /// <summary>
        /// holeNumber and isPlayed are non-nullable, so a hole missing these fields reads as number
        /// 0 and not played.
        /// </summary>
        [JsonProperty(PropertyName = "holeNumber")]
        public int holeNumber { get; set; }

        [JsonProperty(PropertyName = "player")]
        public PlayerInfo player { get; set; }

        [JsonProperty(PropertyName = "isPlayed")]
        public bool isPlayed { get; set; }

        [JsonProperty(PropertyName = "distance")]
        public float? distance { get; set; }

        [JsonProperty(PropertyName = "par")]
        public int? par { get; set; }

        [JsonProperty(PropertyName = "strokeIndex")]
        public int? strokeIndex { get; set; }

        [JsonProperty(PropertyName = "finishedAt")]
        public string finishedAt { get; set; }

        [JsonProperty(PropertyName = "teeName")]
        public string teeName { get; set; }

        /// <summary>
        /// grossScore, netScore, stablefordPoint and hcpStrokes are stored separately; nothing here
        /// derives the net or Stableford value from the gross score.
        /// </summary>
        [JsonProperty(PropertyName = "grossScore")]
        public int? grossScore { get; set; }

        [JsonProperty(PropertyName = "netScore")]
        public int? netScore { get; set; }

        [JsonProperty(PropertyName = "stablefordPoint")]
        public int? stablefordPoint { get; set; }

        [JsonProperty(PropertyName = "hcpStrokes")]
        public int? hcpStrokes { get; set; }

        [JsonProperty(PropertyName = "putts")]
        public int? putts { get; set; }

        /// <summary>
        /// greenInRegulation is a nullable bool but netGreenInRegulation is a nullable int, so the
        /// two cannot be compared directly.
        /// </summary>
        [JsonProperty(PropertyName = "greenInRegulation")]
        public bool? greenInRegulation { get; set; }

        [JsonProperty(PropertyName = "netGreenInRegulation")]
        public int? netGreenInRegulation { get; set; }

        [JsonProperty(PropertyName = "gimmeWasGiven")]
        public bool? gimmeWasGiven { get; set; }

        [JsonProperty(PropertyName = "mulligans")]
        public int? mulligans { get; set; }

        [JsonProperty(PropertyName = "shots")]
        public List<ScorecardShot> shots { get; set; }

        /// <summary>
        /// image holds a single MediaResource while images and videos hold lists; each may be null
        /// independently.
        /// </summary>
        [JsonProperty(PropertyName = "image")]
        public MediaResource image { get; set; }

        [JsonProperty(PropertyName = "images")]
        public List<MediaResource> images { get; set; }

        [JsonProperty(PropertyName = "videos")]
        public List<MediaResource> videos { get; set; }

        [JsonProperty(PropertyName = "pinPosition")]
        public Position pinPosition { get; set; }
    }
}
