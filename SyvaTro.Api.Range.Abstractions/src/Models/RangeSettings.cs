/*
 * Holds client-side range settings: data saving, a time server, authentication options, and
 * per-site settings keyed by string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class RangeSettings
    {
        public bool SaveData { get; set; }
        public string NtpServer { get; set; }

        public bool UseLocalAuth { get; set; }
        public string Scopes { get; set; }
        public string AuthenticationServerUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        /// <summary>
        /// Each SiteSettings entry carries its own API key, token endpoint, URL, id and form-auth
        /// flag; a missing map stays null.
        /// </summary>
        public Dictionary<string, SiteSettings> Sitesettings { get; set; }

        public string CurrentSite { get; set; }
    }

    public class SiteSettings
    {
        public string ApiKey { get; set; }
        public string TokenEndpoint { get; set; }
        public string Url { get; set; }
        public string Id { get; set; }
        public bool FormAuth { get; set; }
    }
}
