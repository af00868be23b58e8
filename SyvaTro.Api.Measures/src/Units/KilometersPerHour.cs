/*
 * Divides by 3.6, so 36 km/h become 10 m/s.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class KilometersPerHour : Unit<Speed>
    {
        public KilometersPerHour() : base(factor: 1 / 3.6)
        {
        }
    }
}
