/*
 * Describes a range bay: its identity, site and world positions, dynamic, occupied and claimable
 * flags, an availability string, and links.
 */
namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class Bay : LinkObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public SiteCoordinate SiteLocation { get; set; }
        public LatLon WorldLocation { get; set; }
        public bool IsDynamic { get; set; }
        public bool IsOccupied { get; set; }
        public bool IsClaimable { get; set; }
        public string Availability { get; set; }

        /// <summary>
        /// Prints fixed status as the negation of IsDynamic. For example, Id "b1", Name "Bay 1",
        /// IsDynamic false and Availability "Open" give "Bay: b1 - Bay 1 - Fixed: True -
        /// Availability: Open".
        /// </summary>
        public override string ToString()
        {
            return $"Bay: {this.Id} - {this.Name} - Fixed: {!this.IsDynamic} - Availability: {this.Availability}";
        }
    }
}
