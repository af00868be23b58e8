/*
 * Holds one claim as a pair of type and value strings.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public class SimpleClaim
    {
        [JsonProperty(PropertyName = "type")]
        public string type { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string value { get; set; }
    }
}
