/*
 * Scales by 0.0254, so 100 inches become 2.54 meters.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Inches : Unit<Length>
    {
        public Inches() : base(0.0254)
        {
        }
    }
}
