/*
 * Request body with the new email, sent as "email"; Required.Always makes Json.NET reject it when
 * it is missing or null.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class ChangeEmailAddress
    {
        [JsonProperty("email", Required = Required.Always)]
        public string EmailAddress { get; set; }
    }
}
