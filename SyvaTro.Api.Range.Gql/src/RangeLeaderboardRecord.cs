/*
 * Carries one row of a range leaderboard to and from JSON through Newtonsoft.Json. Each
 * JsonProperty name fixes the wire field separately from the C# property name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyvaTro.Api.Range.Gql
{
    public class RangeLeaderboardRecord
    {
        /// <summary>
        /// position is a string while sortOrder is a nullable int, so a row may carry either, both
        /// or neither, and code that sorts rows has to handle a null sortOrder.
        /// </summary>
        [JsonProperty(PropertyName = "position")]
        public string position { get; set; }

        [JsonProperty(PropertyName = "sortOrder")]
        public int? sortOrder { get; set; }

        [JsonProperty(PropertyName = "numberOfRounds")]
        public int? numberOfRounds { get; set; }

        [JsonProperty(PropertyName = "numberOfStrokes")]
        public int? numberOfStrokes { get; set; }

        [JsonProperty(PropertyName = "numberOfStrokesPerRound")]
        public int? numberOfStrokesPerRound { get; set; }

        [JsonProperty(PropertyName = "player")]
        public LeaderboardPlayer player { get; set; }

        [JsonProperty(PropertyName = "winner")]
        public bool? winner { get; set; }

        [JsonProperty(PropertyName = "bayWinner")]
        public bool? bayWinner { get; set; }

        /// <summary>
        /// value1 and value2 each come with per-round and per-stroke variants, and all three are
        /// stored as sent; nothing here derives one from another or guards against zero rounds or
        /// strokes.
        /// </summary>
        [JsonProperty(PropertyName = "value1")]
        public float? value1 { get; set; }

        [JsonProperty(PropertyName = "value1PerNumberOfRounds")]
        public float? value1PerNumberOfRounds { get; set; }

        [JsonProperty(PropertyName = "value1PerNumberOfStrokes")]
        public float? value1PerNumberOfStrokes { get; set; }

        [JsonProperty(PropertyName = "value2")]
        public float? value2 { get; set; }

        [JsonProperty(PropertyName = "value2PerNumberOfRounds")]
        public float? value2PerNumberOfRounds { get; set; }

        [JsonProperty(PropertyName = "value2PerNumberOfStrokes")]
        public float? value2PerNumberOfStrokes { get; set; }
    }
}
