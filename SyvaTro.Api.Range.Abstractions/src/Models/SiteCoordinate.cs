namespace SyvaTro.Api.Range.Abstractions.Models
{
    /// <summary>
    /// A point in the site's own coordinate system, in meters.
    /// </summary>
    public class SiteCoordinate
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
