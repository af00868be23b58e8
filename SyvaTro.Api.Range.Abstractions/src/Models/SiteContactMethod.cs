using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    /// <summary>
    /// One way to contact a site; Type is one of the SiteContactMethodType values.
    /// </summary>
    public class SiteContactMethod
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
