/*
 * Base class that gives resources a "_links" map of named links.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public abstract class LinkObject
    {
        [JsonProperty("_links")]
        public LinksDictionary<string, Link> Links { get; set; }
    }
}
