/*
 * Scales by 0.001, so 500 mm become 0.5 meters.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Millimeters : Unit<Length>
    {
        public Millimeters() : base(0.001)
        {
        }
    }
}
