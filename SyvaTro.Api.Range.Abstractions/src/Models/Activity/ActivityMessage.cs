/*
 * Pairs a message type string with its raw JSON payload.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    using Newtonsoft.Json.Linq;

    public class ActivityMessage
    {
        public string Type { get; set; }
        public JToken Payload { get; set; }
    }
}
