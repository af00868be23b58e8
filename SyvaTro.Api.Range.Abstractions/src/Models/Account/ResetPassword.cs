/*
 * Request body naming the email whose password should be reset; the email is required.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class ResetPassword
    {
        [JsonProperty("email", Required = Required.Always)]
        public string EmailAddress { get; set; }
    }
}
