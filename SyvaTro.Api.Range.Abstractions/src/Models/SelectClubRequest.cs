/*
 * Request body naming the club to select, sent as "clubId".
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class SelectClubRequest
    {
        [JsonProperty("clubId")]
        public string ClubId { get; set; }
    }
}
