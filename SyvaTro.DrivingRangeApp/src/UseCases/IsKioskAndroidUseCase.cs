/*
 * True only for Android devices that the helper service flags as kiosk devices; unlike the broader
 * kiosk check, the kiosk-mode setting is never read.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsKioskAndroidUseCase
    {
        private readonly IPlatformHelperService _platformHelperService;

        public IsKioskAndroidUseCase(IPlatformHelperService platformHelperService)
        {
            _platformHelperService = platformHelperService;
        }

        public bool Run() => _platformHelperService.IsKioskDevice && _platformHelperService.Platform == Services.Platform.Android;
    }
}
