/*
 * Request body with the current and new password; Json.NET rejects either one when it is missing
 * or null.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class ChangePassword
    {
        [JsonProperty("currentPassword", Required = Required.Always)]
        public string CurrentPassword { get; set; }

        [JsonProperty("newPassword", Required = Required.Always)]
        public string NewPassword { get; set; }
    }
}
