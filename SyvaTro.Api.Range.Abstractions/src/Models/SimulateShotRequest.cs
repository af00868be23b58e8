/*
 * Obsolete shot-simulation request, so every use gets a compiler warning; its fields carry no JSON
 * name attributes.
 */
using Newtonsoft.Json.Linq;
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    [Obsolete("Use SimulateApi instead")]
    public class SimulateShotRequest
    {
        public string BayId { get; set; }

        public string TargetId { get; set; }

        public double? Carry { get; set; }

        public double? RangeAroundCarryInPct { get; set; }

        public double? CarryFrom { get; set; }

        public double? CarryTo { get; set; }

        /// <summary>
        /// Plain bools are always written, so false cannot be told apart from unset, unlike the
        /// nullable fields of the Simulator request.
        /// </summary>
        public bool NotRandom { get; set; }

        public int? SpeedFactor { get; set; }

        public bool SkipLiveMeasurements { get; set; }

        public bool DynamicBay { get; set; }

        public double[] DynamicBayLocation { get; set; }

        public SimulateShotSource Source { get; set; }

        public JObject DR2Stroke { get; set; }

        public JObject TM4Json { get; set; }

        public JObject DR2Json { get; set; }
    }
}
