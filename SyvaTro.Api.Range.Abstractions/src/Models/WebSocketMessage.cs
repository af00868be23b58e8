using System;
using Newtonsoft.Json.Linq;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    /// <summary>
    /// Envelope of every range websocket message; Payload is read per Type.
    /// </summary>
    public class WebSocketMessage
    {
        public string Type { get; set; }
        public string SubType { get; set; }
        public string Id { get; set; }
        public DateTimeOffset Time { get; set; }
        public JToken Payload { get; set; }
    }
}
