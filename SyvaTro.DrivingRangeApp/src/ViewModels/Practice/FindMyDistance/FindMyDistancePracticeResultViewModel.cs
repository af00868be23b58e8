/*
 * Adds nothing of its own to ActivityPracticeResultViewModel: it only receives fifteen
 * dependencies and hands them to the base constructor, so all loading and display of the result
 * comes from the base class. The logger is requested as
 * ILogger<FindMyDistancePracticeResultViewModel>, so its entries are categorised under this type
 * rather than the base type.
 */
using Microsoft.Extensions.Logging;
using MvvmCross.Navigation;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    /// <summary>
    /// The report opened on the phone when a Find my distance session ends: the practice result
    /// screen over the shots, clubs, target and top view that the session collected.
    /// </summary>
    public class FindMyDistancePracticeResultViewModel : ActivityPracticeResultViewModel
    {
        /// <summary>
        /// The base call passes the arguments by position in this same order, so adding, removing
        /// or reordering a base dependency means changing this parameter list and the base call
        /// together.
        /// </summary>
        public FindMyDistancePracticeResultViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            ILogger<FindMyDistancePracticeResultViewModel> logger,
            IClubService clubService,
            IAverageService averageService,
            IPropertyInfoService propertyInfoService,
            IParameterService parameterService,
            IPlatformHelperService platformHelperService,
            IMeasurementValueService measurementValueService,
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
