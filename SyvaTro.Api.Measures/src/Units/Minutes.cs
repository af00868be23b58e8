/*
 * A factor of 60 turns 1.5 minutes into 90 seconds.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Minutes : Unit<Time>
    {
        public Minutes() : base(60.0)
        {
        }
    }
}
