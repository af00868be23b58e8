/*
 * Base shape for fetched objects, exposing only the JSON id.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public interface Node
    {
        [JsonProperty("id")]
        string id { get; set; }
    }
}
