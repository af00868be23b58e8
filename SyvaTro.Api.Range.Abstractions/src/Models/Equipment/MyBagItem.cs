using System;
using System.Text;
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Equipment
{
    /// <summary>
    /// Saved bag item; TData is the item-specific payload sent as "data".
    /// </summary>
    public class MyBagItem<TData> : LinkObject
    {
        // This gets set by the product when it gets serialized to the API (camelCase)
        [JsonProperty("type")]
        public string Type { get; set; }

        // This gets set by the product when it gets serialized to the API (camelCase)
        [JsonProperty("data")]
        public TData Data { get; set; }

        /// <summary>
        /// Server side generated ID.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        /// <summary>
        /// How the item will be displayed in the UI
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Marks whether the item is retired.
        /// If so, a user will not be able to select it for new sessions.
        /// Default is false.
        /// </summary>
        [JsonProperty("isRetired")]
        public bool IsRetired { get; set; }

        /// <summary>
        /// User id.
        /// </summary>
        [JsonProperty("playerId", NullValueHandling = NullValueHandling.Ignore)]
        public string PlayerId { get; set; }

        /// <summary>
        /// Item's creation date and time
        /// </summary>
        [JsonProperty("createdAt", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// Last date and time the item was updated
        /// </summary>
        [JsonProperty("lastUpdatedAt", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset LastUpdatedAt { get; set; }

        /// <summary>
        /// Id and PlayerId are left out when null or empty; every other field is always written.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Id))
            {
                sb.AppendFormat("Id: {0} ", Id);
            }
            sb.AppendFormat("Type: {0} ", Type);
            sb.AppendFormat("DisplayName: {0} ", DisplayName);
            sb.AppendFormat("IsRetired: {0} ", IsRetired);
            sb.AppendFormat("Data: [{0}] ", Data);
            if (!string.IsNullOrEmpty(PlayerId))
            {
                sb.AppendFormat("PlayerId: {0} ", PlayerId);
            }
            sb.AppendFormat("CreatedAt: {0} ", CreatedAt);
            sb.AppendFormat("LastUpdatedAt: {0} ", LastUpdatedAt);

            return sb.ToString();
        }
    }
}
