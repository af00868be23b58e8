/*
 * Scales by 0.3048, so 10 ft/s² become 3.048 m/s².
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class FeetPerSecondSquared : Unit<Acceleration>
    {
        public FeetPerSecondSquared() : base(0.3048)
        {
        }
    }
}
