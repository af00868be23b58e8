/*
 * Models a named launch area read from JSON, with active and valid flags, timestamps and an array
 * of vertices.
 */
using Newtonsoft.Json;
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class LaunchArea : LinkObject
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("isValid")]
        public bool IsValid { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Each vertex pairs a world position with a site position for the same point; a missing
        /// array stays null.
        /// </summary>
        [JsonProperty("vertices")]
        public Vertex[] Vertices { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// These timestamps are not nullable, so they fall back to default(DateTimeOffset) when
        /// absent.
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("lastUpdatedAt")]
        public DateTimeOffset LastUpdatedAt { get; set; }
    }

    public class Vertex
    {
        [JsonProperty("worldPoint")]
        public LatLon WorldPoint { get; set; }

        [JsonProperty("sitePoint")]
        public SiteCoordinate SitePoint { get; set; }
    }
}
