/*
 * Compares the platform reported by the helper service with iOS; phone or tablet makes no
 * difference here.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsIosUseCase
    {
        private readonly IPlatformHelperService _platformHelperService;

        public IsIosUseCase(IPlatformHelperService platformHelperService)
        {
            _platformHelperService = platformHelperService;
        }

        public bool Run() => _platformHelperService.Platform == Services.Platform.IOS;
    }
}
