/*
 * Uses an offset conversion: 273.15 K gives 32 °F, and 32 °F gives back 273.15 K.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Fahrenheit : Unit<Temperature>
    {
        public Fahrenheit() : base(
            fromSi: k => k * 9.0 / 5.0 - 459.67,
            toSi: f => (f + 459.67) * 5.0 / 9.0)
        {
        }
    }
}
