/*
 * Decides kiosk status per platform: on Android the device flag from the platform helper decides,
 * while on any other platform the stored kiosk-mode setting does. For example, an iOS device with
 * the setting on yields true.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsKioskUseCase
    {
        private readonly IPlatformHelperService _platformHelperService;
        private readonly ISettingsService _settingsService;

        public IsKioskUseCase(
            IPlatformHelperService platformHelperService,
            ISettingsService settingsService)
        {
            _platformHelperService = platformHelperService;
            _settingsService = settingsService;
        }

        public bool Run()
            => _platformHelperService.Platform == Services.Platform.Android
                ? _platformHelperService.IsKioskDevice
                : _settingsService.KioskMode;
    }
}
