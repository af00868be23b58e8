/*
 * A factor of 1 makes this the SI speed reference, which returns values unchanged.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class MetersPerSecond : Unit<Speed>
    {
        public MetersPerSecond() : base(1.0)
        {
        }
    }
}
