namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class Target : LinkObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public LatLon WorldCoordinate { get; set; }
        public SiteCoordinate SiteLocation { get; set; }

        /// <summary>
        /// Reads X, Y and Z from SiteLocation, so SiteLocation must be set; otherwise this throws
        /// NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return $"Target: {this.Id} - {this.Name} - SiteCoord(X; Y; Z) ({this.SiteLocation.X}; {this.SiteLocation.Y}; {this.SiteLocation.Z}";
        }
    }
}
