/*
 * Feature switches; CanUseFriends always returns false, so friends features stay off.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public class FeatureToggleService
    {
        public static bool CanUseFriends()
        {
            return false;
        }
    }
}
