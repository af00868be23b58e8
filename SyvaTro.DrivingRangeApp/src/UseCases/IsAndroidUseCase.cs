/*
 * Compares the platform reported by the helper service with Android; every other platform value,
 * iOS included, yields false.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsAndroidUseCase
    {
        private readonly IPlatformHelperService _platformHelperService;

        public IsAndroidUseCase(IPlatformHelperService platformHelperService)
        {
            _platformHelperService = platformHelperService;
        }

        public bool Run() => _platformHelperService.Platform == Services.Platform.Android;
    }
}
