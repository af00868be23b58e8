/*
 * Decides whether virtual golf is shown by ruling out cases in order. Android phones are excluded
 * first, then any build that is not a kiosk app, and only then does the virtual golf service's
 * availability decide.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class ShowsVGUseCase
    {
        private readonly ISystemInfoService _systemInfoService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IVirtualGolfService _virtualGolfService;

        public ShowsVGUseCase(
            ISystemInfoService systemInfoService,
            IPlatformHelperService platformHelperService,
            IVirtualGolfService virtualGolfService)
        {
            _systemInfoService = systemInfoService;
            _platformHelperService = platformHelperService;
            _virtualGolfService = virtualGolfService;
        }

        public bool Run()
        {
            // Android tablets pass this check, as do all non-Android devices.
            if (_platformHelperService.Platform == Services.Platform.Android && !_platformHelperService.IsTablet)
            {
                return false;
            }

            if (!_systemInfoService.KioskApp)
            {
                return false;
            }

            return _virtualGolfService.IsVirtualGolfAvailable;
        }
    }
}
