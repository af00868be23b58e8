/*
 * A factor of 1000 turns 2.5 km into 2500 meters.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Kilometers : Unit<Length>
    {
        public Kilometers() : base(1000)
        {
        }
    }
}
