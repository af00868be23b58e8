/*
 * Scales by 0.01, so 50 percent becomes the plain ratio 0.5.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Percent : Unit<Unitless>
    {
        public Percent() : base(.01)
        {
        }
    }
}
