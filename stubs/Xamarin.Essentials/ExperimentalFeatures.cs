// Stands in for Xamarin.Essentials ExperimentalFeatures: no feature here is gated, so enabling one
// changes nothing.
namespace Xamarin.Essentials
{
    public static class ExperimentalFeatures
    {
        public static void Enable(params string[] featureNames)
        {
        }
    }
}
