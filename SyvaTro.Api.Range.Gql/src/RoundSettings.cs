/*
 * Groups the hole and tee settings for a round: one hole setting plus a list of holes, and a
 * general tee alongside separate male and female tees, each of which may be null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class RoundSettings
    {
        [JsonProperty(PropertyName = "hole")]
        public HoleSettings hole { get; set; }

        [JsonProperty(PropertyName = "holes")]
        public List<TournamentHole> holes { get; set; }

        [JsonProperty(PropertyName = "tee")]
        public TeeSettings tee { get; set; }

        [JsonProperty(PropertyName = "maleTee")]
        public TeeSettings maleTee { get; set; }

        [JsonProperty(PropertyName = "femaleTee")]
        public TeeSettings femaleTee { get; set; }
    }
}
