/*
 * Describes a consent a facility asks for, and turns it into an account consent once the user
 * answers.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Facility
{
    using Account;
    using Newtonsoft.Json;

    public class FacilityConsent
    {
        [JsonProperty("kind")]
        public string Kind { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("infoUrl")]
        public string InfoUrl { get; set; }

        [JsonProperty("isMandatory")]
        public bool IsMandatory { get; set; }

        [JsonProperty("isSelectedByDefault")]
        public bool IsSelectedByDefault { get; set; }

        /// <summary>
        /// Only Key and Version carry over, with Version becoming AcceptedVersion; Kind, InfoUrl
        /// and both flags are dropped, and Updated stays at its default.
        /// </summary>
        public AccountConsent ToAccountConsent(bool accepted)
        {
            return new AccountConsent
            {
                Accepted = accepted,
                AcceptedVersion = Version,
                Key = Key
            };
        }
    }
}
