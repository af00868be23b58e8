/*
 * Android system-info service built on the shared base, which receives the injected debug
 * settings.
 */
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;

namespace SyvaTro.DrivingRangeApp.Droid.Services
{
    public class SystemInfoService : BaseSystemInfoService
    {
        public SystemInfoService(IDebugSettingsService debugSettingsService) : base(debugSettingsService)
        {
        }

        /// <summary>
        /// It has no initializer or setter, so it always reads false.
        /// </summary>
        public override bool KioskApp { get; }
    }
}
