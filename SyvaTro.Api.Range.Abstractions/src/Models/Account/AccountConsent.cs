/*
 * Holds one account's consent record, mapped to camelCase JSON keys, with a note kept only in
 * memory and a one-line text form for logs.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    using System;
    using Newtonsoft.Json;

    public class AccountConsent : LinkObject
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("accepted")]
        public bool Accepted { get; set; }

        [JsonProperty("acceptedVersion")]
        public string AcceptedVersion { get; set; }

        [JsonProperty("updated")]
        public DateTimeOffset Updated { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of serialized and deserialized JSON.
        /// </summary>
        [JsonIgnore]
        public string ExtraInfo { get; set; }

        public override string ToString()
        {
            return $"{Key} - Accepted: {Accepted} V: {AcceptedVersion} U: {Updated}";
        }
    }
}
