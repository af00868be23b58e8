namespace SyvaTro.Api.Range.Abstractions.Models.Equipment
{
    using Newtonsoft.Json;

    public class MyBagClubData
    {
        // This gets set by the product when it gets serialized to the API (camelCase)
        [JsonProperty("clubHead")]
        public ClubHead ClubHead { get; set; }

        /// <summary>
        /// Wraps the head in brackets so it nests inside MyBagItem.ToString.
        /// </summary>
        public override string ToString()
        {
            return "ClubHead: [" + ClubHead + "]";
        }
    }
}
