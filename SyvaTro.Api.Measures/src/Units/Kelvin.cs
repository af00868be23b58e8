/*
 * A factor of 1 makes kelvin the SI reference that Fahrenheit converts against.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Kelvin : Unit<Temperature>
    {
        public Kelvin() : base(1.0)
        {
        }
    }
}
