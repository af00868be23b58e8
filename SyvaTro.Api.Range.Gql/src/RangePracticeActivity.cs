/*
 * Describes one practice activity on a range: its strokes, the clubs used, site files and site
 * metadata, plus the id, time and kind that ScreencastActivity and SessionActivity also carry as
 * PlayerActivity and Node classes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class RangePracticeActivity : PlayerActivity, Node, RangeActivityInterface
    {
        [JsonProperty(PropertyName = "numberOfStrokes")]
        public int? numberOfStrokes { get; set; }

        [JsonProperty(PropertyName = "clubs")]
        public List<string> clubs { get; set; }

        [JsonProperty(PropertyName = "strokes")]
        public List<RangeStroke> strokes { get; set; }

        [JsonProperty(PropertyName = "siteAssetInfo")]
        public List<SiteAssetInfo> siteAssetInfo { get; set; }

        [JsonProperty(PropertyName = "siteMetadata")]
        public DrivingRangesMetadata siteMetadata { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        /// <summary>
        /// time and kind are non-nullable, so a JSON document without them leaves their default
        /// values rather than null.
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public DateTimeOffset time { get; set; }

        [JsonProperty(PropertyName = "kind")]
        public ActivityKind kind { get; set; }
    }
}
