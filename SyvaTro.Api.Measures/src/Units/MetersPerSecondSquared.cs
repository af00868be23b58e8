/*
 * A factor of 1 makes this the SI acceleration reference that feet per second squared convert
 * against.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class MetersPerSecondSquared : Unit<Acceleration>
    {
        public MetersPerSecondSquared() : base(1.0)
        {
        }
    }
}
