/*
 * Builds the JSON body for a simulated shot. Every optional value is nullable and left out of the
 * output when null, so the request carries only the fields a caller sets.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvaTro.Api.Range.Abstractions.Models.Simulator
{
    public class SimulateShotRequest
    {
        [JsonProperty("bayId", NullValueHandling = NullValueHandling.Ignore)]
        public string BayId { get; set; }

        [JsonProperty("targetId", NullValueHandling = NullValueHandling.Ignore)]
        public string TargetId { get; set; }

        [JsonProperty("targetLocation", NullValueHandling = NullValueHandling.Ignore)]
        public double[] TargetLocation { get; set; }

        /// <summary>
        /// Carry values are int, so only whole numbers can be sent; each of the four carry fields
        /// is written independently whenever it is non-null.
        /// </summary>
        [JsonProperty("carry", NullValueHandling = NullValueHandling.Ignore)]
        public int? Carry { get; set; }

        [JsonProperty("rangeAroundCarryInPct", NullValueHandling = NullValueHandling.Ignore)]
        public int? RangeAroundCarryInPct { get; set; }

        [JsonProperty("carryFrom", NullValueHandling = NullValueHandling.Ignore)]
        public int? CarryFrom { get; set; }

        [JsonProperty("carryTo", NullValueHandling = NullValueHandling.Ignore)]
        public int? CarryTo { get; set; }

        [JsonProperty("notRandom", NullValueHandling = NullValueHandling.Ignore)]
        public bool? NotRandom { get; set; }

        [JsonProperty("speedFactor", NullValueHandling = NullValueHandling.Ignore)]
        public int? SpeedFactor { get; set; }

        [JsonProperty("skipLiveMeasurements", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SkipLiveMeasurements { get; set; }

        [JsonProperty("dynamicBay", NullValueHandling = NullValueHandling.Ignore)]
        public bool? DynamicBay { get; set; }

        [JsonProperty("dynamicBayLocation", NullValueHandling = NullValueHandling.Ignore)]
        public double[] DynamicBayLocation { get; set; }

        [JsonProperty("source", NullValueHandling = NullValueHandling.Ignore)]
        public string Source { get; set; }

        /// <summary>
        /// These three JObject fields pass raw JSON through as given, and are left out when null.
        /// </summary>
        [JsonProperty("dR2Stroke", NullValueHandling = NullValueHandling.Ignore)]
        public JObject DR2Stroke { get; set; }

        [JsonProperty("tM4Json", NullValueHandling = NullValueHandling.Ignore)]
        public JObject TM4Json { get; set; }

        [JsonProperty("dR2Json", NullValueHandling = NullValueHandling.Ignore)]
        public JObject DR2Json { get; set; }

        /// <summary>
        /// This property has no NullValueHandling, so it falls back to the serializer setting; with
        /// Json.NET's default, a null launch is written as "simulateBallLaunch": null.
        /// </summary>
        [JsonProperty("simulateBallLaunch")]
        public SimulateBallLaunch SimulateBallLaunch { get; set; }
    }
}
