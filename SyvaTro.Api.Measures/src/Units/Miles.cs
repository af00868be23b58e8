/*
 * Scales by 1609.344, so 2 miles become 3218.688 meters.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Miles : Unit<Length>
    {
        public Miles() : base(1609.344)
        {
        }
    }
}
