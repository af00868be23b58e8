namespace SyvaTro.Api.Range.Abstractions.Models.Assets
{
    using System;
    using System.Linq;
    using Newtonsoft.Json;

    public class AssetModel
    {
        public string Type { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public string Md5 { get; set; }
        public DateTimeOffset UploadDateTime { get; set; }
        
        [JsonProperty("_links")]
        public LinksDictionary<string, Link> Links { get; set; }
        /// <summary>
        /// Returns null if there are no links, no "download" link, or the href is not an absolute
        /// URI.
        /// </summary>
        public Uri DownloadUrl
        {
            get
            {
                // FirstOrDefault on key/value pairs returns a struct, so a missing "download"
                // entry shows up as a pair whose link value is null.
                var downloadLink = Links?.FirstOrDefault( l => l.Key == "download" );
                if ( downloadLink?.Value != null && Uri.TryCreate( downloadLink.Value.Value.Href, UriKind.Absolute, out var url ) )
                {
                    return url;
                }
                return null;
            }
        }
    }
}
