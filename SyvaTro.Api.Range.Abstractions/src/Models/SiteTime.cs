/*
 * Reports a site's current time in both UTC and local form, each as a DateTimeOffset, along with a
 * timezone name.
 */
using Newtonsoft.Json;
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class SiteTime : LinkObject
    {
        [JsonProperty("utcTime")]
        public DateTimeOffset UtcTime { get; set; }

        [JsonProperty("localTime")]
        public DateTimeOffset LocalTime { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }
    }
}
