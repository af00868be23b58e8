/*
 * Describes a partner with display assets, the consents it asks for and the facilities it covers,
 * all bound to explicit camelCase JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Facility
{
    public class Partner : LinkObject
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("partnerId")]
        public string PartnerId { get; set; }

        [JsonProperty("kind")]
        public string Kind { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("logoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("infoUrl")]
        public string InfoUrl { get; set; }

        [JsonProperty("infoImagePhoneUrl")]
        public string InfoImagePhoneUrl { get; set; }

        [JsonProperty("infoImageTabletUrl")]
        public string InfoImageTabletUrl { get; set; }

        /// <summary>
        /// Each FacilityConsent here can be turned into an AccountConsent through ToAccountConsent
        /// once the user accepts or declines.
        /// </summary>
        [JsonProperty("consents")]
        public FacilityConsent[] Consents { get; set; }

        [JsonProperty("facilities")]
        public FacilityInfo[] Facilities { get; set; }
    }
}
