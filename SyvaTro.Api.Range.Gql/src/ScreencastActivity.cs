/*
 * Describes a screencast activity by its thumbnail and video URLs and a subject, plus the id, time
 * and kind shared with the other activity classes; time and kind are non-nullable, so missing
 * values read as their defaults.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class ScreencastActivity : PlayerActivity, Node
    {
        [JsonProperty(PropertyName = "thumbnailUrl")]
        public string thumbnailUrl { get; set; }

        [JsonProperty(PropertyName = "videoUrl")]
        public string videoUrl { get; set; }

        [JsonProperty(PropertyName = "subject")]
        public string subject { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "time")]
        public DateTimeOffset time { get; set; }

        [JsonProperty(PropertyName = "kind")]
        public ActivityKind kind { get; set; }
    }
}
