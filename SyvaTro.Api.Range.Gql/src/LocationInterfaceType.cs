/*
 * JSON-mapped interface for a location's contact and place data: name, description, email, phone
 * and shop phone, logo URL, an Address and a LatLon world position. Each property matches its JSON
 * key exactly.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public interface LocationInterfaceType
    {
        [JsonProperty("name")]
        string name { get; set; }

        [JsonProperty("description")]
        string description { get; set; }

        [JsonProperty("email")]
        string email { get; set; }

        [JsonProperty("address")]
        Address address { get; set; }

        [JsonProperty("phoneNumber")]
        string phoneNumber { get; set; }

        [JsonProperty("shopPhoneNumber")]
        string shopPhoneNumber { get; set; }

        [JsonProperty("logoUrl")]
        string logoUrl { get; set; }

        [JsonProperty("worldLocation")]
        LatLon worldLocation { get; set; }
    }
}
