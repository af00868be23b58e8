/*
 * Carries a free-form "settings" JSON object as a string-keyed map of untyped values, along with
 * links.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class AppConfiguration : LinkObject
    {
        [JsonProperty("settings")]
        public Dictionary<string, object> Settings { get; set; }
    }
}
