/*
 * A factor of 1 makes this the SI reference for rotational speed.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class RevolutionsPerSecond : Unit<RotationalSpeed>
    {
        public RevolutionsPerSecond() : base(1.0)
        {
        }
    }
}
