/*
 * Maps an authentication error body that uses snake_case JSON names; AccountExists reads false
 * when the field is absent.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class AuthErrorResponse
    {
        [JsonProperty("error")] public string Error { get; set; }

        [JsonProperty("error_description")] public string ErrorDescription { get; set; }

        [JsonProperty("account_exists")] public bool AccountExists { get; set; }
    }
}
