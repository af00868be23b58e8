/*
 * A factor of 1 makes radians the SI angle reference, so values pass through unchanged.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Radians : Unit<Angle>
    {
        public Radians() : base(1f)
        {
        }
    }
}
