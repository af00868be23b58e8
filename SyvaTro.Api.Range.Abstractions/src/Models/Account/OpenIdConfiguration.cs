/*
 * Maps the OpenID Connect discovery document, with each property bound to its snake_case key
 * through JsonProperty. Endpoints stay plain strings and the supported-value sets are string
 * lists; nothing here validates them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class OpenIdConfiguration
    {
        /// <summary>
        /// The endpoint the sign-in flow sends the user to.
        /// </summary>
        [JsonProperty("authorization_endpoint")]
        public string AuthorizationEndpoint { get; set; }

        [JsonProperty("check_session_iframe")]
        public string CheckSessionIframe { get; set; }

        /// <summary>
        /// List properties stay null when their key is absent.
        /// </summary>
        [JsonProperty("claims_supported")]
        public List<string> ClaimsSupported { get; set; }

        [JsonProperty("code_challenge_methods_supported")]
        public List<string> CodeChallengeMethodsSupported { get; set; }

        [JsonProperty("end_session_endpoint")]
        public string EndSessionEndpoint { get; set; }

        /// <summary>
        /// The two logout flags are plain bools, so a key the document omits reads as false.
        /// </summary>
        [JsonProperty("frontchannel_logout_session_supported")]
        public bool FrontchannelLogoutSessionSupported { get; set; }

        [JsonProperty("frontchannel_logout_supported")]
        public bool FrontchannelLogoutSupported { get; set; }

        [JsonProperty("grant_types_supported")]
        public List<string> GrantTypesSupported { get; set; }

        [JsonProperty("id_token_signing_alg_values_supported")]
        public List<string> IdTokenSigningAlgValuesSupported { get; set; }

        [JsonProperty("introspection_endpoint")]
        public string IntrospectionEndpoint { get; set; }

        [JsonProperty("issuer")]
        public string Issuer { get; set; }

        /// <summary>
        /// Location of the JSON Web Key Set used to check token signatures.
        /// </summary>
        [JsonProperty("jwks_uri")]
        public string JwksUri { get; set; }

        [JsonProperty("response_modes_supported")]
        public List<string> ResponseModesSupported { get; set; }

        [JsonProperty("response_types_supported")]
        public List<string> ResponseTypesSupported { get; set; }

        [JsonProperty("revocation_endpoint")]
        public string RevocationEndpoint { get; set; }

        [JsonProperty("scopes_supported")]
        public List<string> ScopesSupported { get; set; }

        [JsonProperty("subject_types_supported")]
        public List<string> SubjectTypesSupported { get; set; }

        /// <summary>
        /// The endpoint where codes or credentials are exchanged for tokens.
        /// </summary>
        [JsonProperty("token_endpoint")]
        public string TokenEndpoint { get; set; }

        [JsonProperty("token_endpoint_auth_methods_supported")]
        public List<string> TokenEndpointAuthMethodsSupported { get; set; }

        [JsonProperty("userinfo_endpoint")]
        public string UserinfoEndpoint { get; set; }
    }
}
