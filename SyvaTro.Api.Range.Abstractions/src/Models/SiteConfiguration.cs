/*
 * Describes a site's configuration: name and description, origin and reference world coordinates,
 * status and active flag, the base station radar id, and timestamps.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class SiteConfiguration : LinkObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public LatLon OriginWorldCoordinate { get; set; }
        public LatLon ReferenceWorldCoordinate { get; set; }
        public string Status { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Holds only the radar's id string, not a Radar object.
        /// </summary>
        public string BaseStationRadarId { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset LastUpdatedAt { get; set; }
    }
}
