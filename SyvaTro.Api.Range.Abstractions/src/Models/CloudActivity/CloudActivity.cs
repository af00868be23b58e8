// ReSharper disable InconsistentNaming
namespace SyvaTro.Api.Range.Abstractions.Models.CloudActivity
{
    using System;
    using Data;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// This is the Cloud object - the primary "unit" of (upload) communication
    /// </summary>
    public class CloudActivity : LinkObject
    {
        /// <summary>
        /// Determines what resource is mapped to the cloud activity
        /// </summary>
        [JsonProperty("kind", Required = Required.Always)]
        public string Kind { get; set; }

        /// <summary>
        /// Player of the activity
        /// </summary>
        [JsonProperty("player")]
        public Player Player { get; set; }

        /// <summary>
        /// Settings and data of the activity
        /// </summary>
        [JsonProperty("activityData")]
        public JObject ActivityData { get; set; }

        /// <summary>
        /// Client that created/is handling activity
        /// </summary>
        [JsonProperty("client")]
        public SyvaTro.Api.Data.Client Client { get; set; }

        /// <summary>
        /// User 
        /// </summary>
        [JsonProperty("user")]
        public CloudActivityUser User { get; set; }

        /// <summary>
        /// Unique ID for the activity
        /// </summary>
        [JsonProperty("id", Required = Required.Always)]
        public string Id { get; set; }

        /// <summary>
        /// Date and time of activity
        /// </summary>
        [JsonProperty("time")]
        public DateTimeOffset Time { get; set; }

        /// <summary>
        /// When the Cloud Activity was last updated 
        /// (e.g. a new video associated with it)
        /// </summary>
        [JsonProperty("updated")]
        public DateTimeOffset Updated { get; set; }
    }
}
