/*
 * Describes one file that belongs to a site: site id, type, content type, file name, uri, MD5 and
 * upload time, all as strings, plus stream details.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public class SiteAssetInfo
    {
        [JsonProperty(PropertyName = "siteId")]
        public string siteId { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string type { get; set; }

        [JsonProperty(PropertyName = "contentType")]
        public string contentType { get; set; }

        [JsonProperty(PropertyName = "fileName")]
        public string fileName { get; set; }

        [JsonProperty(PropertyName = "uri")]
        public string uri { get; set; }

        /// <summary>
        /// Stream here resolves to the Stream class of this namespace, not System.IO.Stream,
        /// because the file imports no System.IO.
        /// </summary>
        [JsonProperty(PropertyName = "stream")]
        public Stream stream { get; set; }

        [JsonProperty(PropertyName = "mD5")]
        public string mD5 { get; set; }

        [JsonProperty(PropertyName = "uploadDateTime")]
        public string uploadDateTime { get; set; }
    }
}
