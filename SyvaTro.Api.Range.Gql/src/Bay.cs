/*
 * Describes a bay through JSON-mapped properties: id, name, an optional BayKind, a description and
 * its Facility.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public interface Bay
    {
        [JsonProperty("id")]
        string id { get; set; }

        [JsonProperty("name")]
        string name { get; set; }

        [JsonProperty("kind")]
        BayKind? kind { get; set; }

        [JsonProperty("description")]
        string description { get; set; }

        [JsonProperty("facility")]
        Facility facility { get; set; }
    }
}
