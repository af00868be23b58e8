/*
 * A factor of 3600 turns 2 hours into 7200 seconds.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Hours : Unit<Time>
    {
        public Hours() : base(60.0 * 60)
        {
        }
    }
}
