/*
 * Pairs an account id with an access token, both read from snake_case keys, plus links.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class TemporaryToken : LinkObject
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
