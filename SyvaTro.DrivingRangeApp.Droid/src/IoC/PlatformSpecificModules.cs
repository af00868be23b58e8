/*
 * Registers the Android implementations of the Wi-Fi, inactivity-timer and system-info service
 * interfaces as singletons, adding them to the registrations of the base platform module through
 * the LoadAdditional override.
 */
using SyvaTro.AppCore.IoC;
using SyvaTro.DrivingRangeApp.Droid.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.IoC;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Droid.IoC
{
    public class PlatformSpecificModules : BasePlatformSpecificModules
    {
        #region Protected Methods

        protected override void LoadAdditional(IQuavitoIoCProvider provider)
        {
            provider.RegisterTypeAsSingleton<IWifiService, WifiService>();
            // The inactivity-timer interface is bound to NullInactivityTimerService on this
            // platform, as a singleton like the other two.
            provider.RegisterTypeAsSingleton<IInactivityTimerService, NullInactivityTimerService>();
            provider.RegisterTypeAsSingleton<ISystemInfoService, SystemInfoService>();
        }

        #endregion
    }
}
