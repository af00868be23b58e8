/*
 * A factor of 1 makes meters the SI length reference, so conversions return the value unchanged.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Meters : Unit<Length>
    {
        public Meters() : base(1.0)
        {
        }
    }
}
