/*
 * Sign-up request body; the username, email and password are required.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class SignupProfile
    {
        /// <summary>
        /// The username is sent under the key nickName.
        /// </summary>
        [JsonProperty("nickName", Required = Required.Always)]
        public string Username { get; set; }
        
        [JsonProperty("email", Required = Required.Always)]
        public string EmailAddress { get; set; }

        [JsonProperty("password", Required = Required.Always)]
        public string Password { get; set; }

        /// <summary>
        /// The consent flags are optional and use their C# names.
        /// </summary>
        public bool? AcceptedMarketingConsent { get; set; }

        public bool? AcceptedFacilityMarketingConsent { get; set; }
    }
}
