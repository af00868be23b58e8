/*
 * A factor of 1 makes seconds the SI time reference that other time units scale against.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Seconds : Unit<Time>
    {
        public Seconds() : base(factor: 1.0)
        {
        }
    }
}
