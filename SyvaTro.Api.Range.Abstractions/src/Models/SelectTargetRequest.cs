/*
 * Request body naming the target to select, sent as "targetId".
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class SelectTargetRequest
    {
        [JsonProperty("targetId")]
        public string TargetId { get; set; }
    }
}
