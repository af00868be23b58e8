/*
 * A report entry with links: id, title, time, link, stroke and club counts, and the player.
 */
using System;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Data;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class Report : LinkObject
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Non-nullable, so an absent time reads as the DateTimeOffset default, just as absent
        /// counts read as zero.
        /// </summary>
        [JsonProperty("time")]
        public DateTimeOffset Time { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("numberOfStrokes")]
        public int NumberOfStrokes { get; set; }

        [JsonProperty("numberOfClubs")]
        public int NumberOfClubs { get; set; }

        [JsonProperty("player")]
        public Player Player { get; set; }
    }
}
