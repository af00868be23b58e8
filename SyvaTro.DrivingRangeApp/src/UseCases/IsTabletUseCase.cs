/*
 * Passes the platform helper's tablet flag through on every platform; ShowWhatsNewUseCase uses it
 * to skip the what's-new screen on tablets.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsTabletUseCase
    {
        private readonly IPlatformHelperService _platformHelperService;

        public IsTabletUseCase(IPlatformHelperService platformHelperService)
        {
            _platformHelperService = platformHelperService;
        }

        public bool Run() => _platformHelperService.IsTablet;
    }
}
