/*
 * Holds the SignalR connection address, parsed from a JSON string into a Uri.
 */
using Newtonsoft.Json;
using System;

namespace SyvaTro.Api.Range.Abstractions.Models.Signalr
{
    public class SignalREndpoint
    {
        [JsonProperty("connectionString")]
        public Uri ConnectionString { get; set; }
    }
}
