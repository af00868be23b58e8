/*
 * Shows what's new on the first launch ever or on the first launch of the current version, but
 * never on tablets.
 */
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class ShowWhatsNewUseCase
    {
        readonly IsTabletUseCase _isTabletUseCase;

        public ShowWhatsNewUseCase(IsTabletUseCase isTabletUseCase)
        {
            _isTabletUseCase = isTabletUseCase;
        }

        public bool Run() => (VersionTracking.IsFirstLaunchForCurrentVersion || VersionTracking.IsFirstLaunchEver) && !_isTabletUseCase.Run();
    }
}
