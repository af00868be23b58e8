/*
 * Describes a simulator bay with id, name, description, serial number, facility and location,
 * implementing the Bay and Node types.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class SimulatorBay : Bay, Node
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        /// <summary>
        /// kind is a nullable BayKind, so a bay without a kind deserializes as null rather than the
        /// enum's default value.
        /// </summary>
        [JsonProperty(PropertyName = "kind")]
        public BayKind? kind { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string name { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string description { get; set; }

        [JsonProperty(PropertyName = "serialNumber")]
        public string serialNumber { get; set; }

        [JsonProperty(PropertyName = "facility")]
        public Facility facility { get; set; }

        [JsonProperty(PropertyName = "location")]
        public Location location { get; set; }
    }
}
