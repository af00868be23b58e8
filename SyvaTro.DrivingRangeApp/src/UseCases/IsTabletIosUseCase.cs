/*
 * True only when the device is both a tablet and running iOS; Android tablets and iPhones both
 * yield false.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsTabletIosUseCase
    {
        private readonly IPlatformHelperService _platformHelperService;

        public IsTabletIosUseCase(IPlatformHelperService platformHelperService)
        {
            _platformHelperService = platformHelperService;
        }

        public bool Run() => _platformHelperService.IsTablet && _platformHelperService.Platform == Services.Platform.IOS;
    }
}
