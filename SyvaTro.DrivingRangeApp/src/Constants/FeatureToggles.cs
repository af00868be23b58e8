/*
 * Compile-time flags, both false, so any branch tested on them is constant.
 */
namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class FeatureToggles
    {
        public const bool IsSaveProfileReturnValuesFixedOnServerSide = false;
        public const bool DisableVG = false;
    }
}
