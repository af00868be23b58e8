namespace SyvaTro.Api.Range.Abstractions.Models.Equipment
{
    using Newtonsoft.Json;

    public class ClubHead
    {
        // This gets set by the product when it gets serialized to the API (camelCase)
        [JsonProperty("type")]
        public string Type { get; set; }

        // This gets set by the product when it gets serialized to the API (camelCase)
        [JsonProperty("kind")]
        public string Kind { get; set; }

        /// <summary>
        /// Either value may be null, which prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return "Type: " + Type + " Kind: " + Kind;
        }
    }
}
