/*
 * Scales by 0.9144, so 100 yards become 91.44 meters.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Yards : Unit<Length>
    {
        public Yards() : base(0.9144)
        {
        }
    }
}
