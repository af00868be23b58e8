/*
 * Gives the activity practice result screen a tablet-specific type that adds no behaviour of its
 * own. Its constructor takes the same services as ActivityPracticeResultViewModel and hands each
 * one straight to it, so all state, loading and navigation logic are inherited.
 */
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    /// <summary>
    /// Only the type differs from the base. The logger it receives is typed to this class, so log
    /// entries carry the tablet type as their category.
    /// </summary>
    public class ActivityPracticeResultTabletViewModel : ActivityPracticeResultViewModel
    {

        /// <summary>
        /// The base call passes platformHelperService before measurementValueService, the reverse
        /// of this parameter list, so keep the base order when adding or moving dependencies.
        /// </summary>
        public ActivityPracticeResultTabletViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            ILogger<ActivityPracticeResultTabletViewModel> logger,
            IClubService clubService,
            IAverageService averageService, 
            IPropertyInfoService propertyInfoService,
            IParameterService parameterService, 
            IMeasurementValueService measurementValueService,
            IPlatformHelperService platformHelperService,
            ISettingsService settingService,
            IClubSortingService clubSortingService,
            IActivityReportProvider activityReportService,
            IUnitSystemInfoService unitSystemInfoService,
            IQuavitoImageLoader imageLoader,
            IsAndroidUseCase isAndroidUseCase) : base(
                eventService, 
                navigationService, 
                logger, 
                clubService, 
                averageService, 
                propertyInfoService, 
                parameterService, 
                platformHelperService, 
                measurementValueService, 
                settingService, 
                clubSortingService,
                activityReportService,
                unitSystemInfoService, 
                imageLoader, 
                isAndroidUseCase)
        {
        }


    }
}
