/*
 * The double cast avoids integer division; 120 rpm give 2 rev/s.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class RevolutionsPerMinute : Unit<RotationalSpeed>
    {
        public RevolutionsPerMinute() : base(factor: (double)1 / 60)
        {
        }
    }
}
