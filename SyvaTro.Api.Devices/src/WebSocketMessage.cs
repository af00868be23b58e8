/*
 * Envelope for a websocket message: type, subtype and id as strings, with the payload kept as raw
 * JSON.
 */
using Newtonsoft.Json.Linq;

namespace SyvaTro.Api.Devices
{
    public class WebSocketMessage
    {
        public string Type { get; set; }
        public string SubType { get; set; }
        public string Id { get; set; }
        public JToken Payload { get; set; }
    }
}
