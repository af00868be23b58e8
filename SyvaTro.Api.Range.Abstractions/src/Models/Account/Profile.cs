/*
 * User profile with links. Most keys follow OpenID standard claim names, such as sub, given_name,
 * family_name and picture.
 */
using System;
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class Profile : LinkObject
    {
        [JsonProperty("sub")]
        public string Sub { get; set; }

        [JsonProperty("given_name")]
        public string FirstName { get; set; }

        [JsonProperty("family_name")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string EmailAddress { get; set; }

        [JsonProperty("nickname")]
        public string Nickname { get; set; }

        /// <summary>
        /// Handicap is stored under the non-standard key hcp and is null when not set.
        /// </summary>
        [JsonProperty("hcp")]
        public double? Handicap { get; set; }

        [JsonProperty("birthdate")]
        public DateTime? Birthdate { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        /// <summary>
        /// The two consent flags have no JsonProperty, so they use their C# names and stay null
        /// when absent.
        /// </summary>
        public bool? AcceptedMarketingConsent { get; set; }

        public bool? AcceptedFacilityMarketingConsent { get; set; }

        [JsonProperty("picture")]
        public string PictureUrl { get; set; }
    }
}
