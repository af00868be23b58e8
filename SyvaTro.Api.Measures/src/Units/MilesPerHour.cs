/*
 * Scales by 0.44704, so 10 mph become 4.4704 m/s.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class MilesPerHour : Unit<Speed>
    {
        public MilesPerHour() : base(0.44704)
        {
        }
    }
}
