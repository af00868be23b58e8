/*
 * Request body holding a temporary access token, sent as "tempAccessToken".
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class MergeAccountRequest
    {
        [JsonProperty("tempAccessToken")]
        public string TempAccessToken { get; set; }
    }
}
