/*
 * Decides whether the friends feature is available: it is on when the debug settings flag is set
 * or the feature toggle service allows it, and the debug flag is checked first, so the service is
 * not consulted when that flag is on.
 */
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Services;

namespace SyvaTro.DrivingRangeApp.Util
{
    public class FeatureToggles : IFeatureToggles
    {
        private readonly IDebugSettingsService _debugSettingsService;

        public FeatureToggles(IDebugSettingsService debugSettingsService)
        {
            _debugSettingsService = debugSettingsService;
        }

        public bool IsFriendsEnabled()
        {
            return _debugSettingsService.IsFriendsFeatureEnabled || FeatureToggleService.CanUseFriends();
        }
    }
}
