/*
 * ToSi multiplies by 0.3048, so 10 feet become 3.048 meters.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Feet : Unit<Length>
    {
        public Feet() : base(0.3048)
        {
        }
    }
}
