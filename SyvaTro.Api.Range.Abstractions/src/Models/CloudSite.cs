/*
 * Models a cloud-registered site as read and written by Json.NET: its key, environment, lifecycle
 * status, client id and URL, with relay connection details held in a nested RelayInfo.
 */
using Newtonsoft.Json;
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class CloudSite : LinkObject
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("siteKey")]
        public string SiteKey { get; set; }

        [JsonProperty("environment")]
        public string Environment { get; set; }

        [JsonProperty("lifecycleStatus")]
        public string LifecycleStatus { get; set; }

        [JsonProperty("clientId")]
        public string ClientId { get; set; }

        [JsonProperty("siteUrl")]
        public Uri SiteUrl { get; set; }

        [JsonProperty("relayInfo")]
        public RelayInfo RelayInfo { get; set; }

        /// <summary>
        /// Nullable, with nulls ignored: an unknown value is left out when writing and stays null
        /// when the field is missing, so it stays distinct from an explicit false.
        /// </summary>
        [JsonProperty("isNotProduction", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsNotProduction { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Not nullable, so a missing timestamp deserializes as default(DateTimeOffset) rather than
        /// null.
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("lastUpdatedAt")]
        public DateTimeOffset LastUpdatedAt { get; set; }
    }

    /// <summary>
    /// Keeps the relay endpoint as separate scheme, host and port fields; the port is a long.
    /// </summary>
    public class RelayInfo
    {
        [JsonProperty("dnsHost")]
        public string DnsHost { get; set; }

        [JsonProperty("relayScheme")]
        public string RelayScheme { get; set; }

        [JsonProperty("relayHost")]
        public string RelayHost { get; set; }

        [JsonProperty("relayPort")]
        public long RelayPort { get; set; }
    }
}
