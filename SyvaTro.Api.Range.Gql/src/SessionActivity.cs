/*
 * Describes one session activity by session id and stroke count, together with its strokes, which
 * are ProStroke values from the Abstractions.Data namespace rather than a type of this namespace.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class SessionActivity : PlayerActivity, Node
    {
        [JsonProperty(PropertyName = "sessionId")]
        public string sessionId { get; set; }

        /// <summary>
        /// strokeCount is stored on its own and is not derived from the strokes array.
        /// </summary>
        [JsonProperty(PropertyName = "strokeCount")]
        public int strokeCount { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "time")]
        public DateTimeOffset time { get; set; }

        [JsonProperty(PropertyName = "kind")]
        public ActivityKind kind { get; set; }

        [JsonProperty(PropertyName = "strokes")]
        public Abstractions.Data.ProStroke[] strokes { get; set; }
    }
}
