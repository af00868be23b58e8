/*
 * Response that holds the profile picture URL under the key picture.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class ProfilePictureResponse
    {
        [JsonProperty("picture")]
        public string PictureUrl { get; set; }
    }
}
