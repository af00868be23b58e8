/*
 * Pairs a period type name with an integer duration; a missing duration reads as zero.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public class RoundPeriod
    {
        [JsonProperty(PropertyName = "periodType")]
        public string periodType { get; set; }

        [JsonProperty(PropertyName = "periodDuration")]
        public int periodDuration { get; set; }
    }
}
