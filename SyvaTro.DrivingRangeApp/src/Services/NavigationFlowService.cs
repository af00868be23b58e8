/*
 * Specializes the shared navigation flow only in what happens when no profile is present; every
 * other step comes from BaseNavigationFlowService.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class NavigationFlowService : BaseNavigationFlowService
    {
#nullable enable
        /// <summary>
        /// All dependencies go to the base class unchanged, and this class keeps no state of its
        /// own.
        /// </summary>
        public NavigationFlowService(ILogger<BaseNavigationFlowService> logger, IProgressHudService progressHudService, ISessionService sessionService, IUserInteraction userInteraction,
            IErrorHandlingService errorHandlingService, IMvxNavigationService navigationService, IPlatformHelperService platformHelperService, IDemoService demoService, IQuavitoEventService eventService, ISettingsService settingsService, IsKioskAndroidUseCase isKioskAndroidUseCase, IsTabletIosUseCase isTabletIosUseCase, IsKioskUseCase isKioskUseCase, IsUserSignedInUseCase isUserSignedInUseCase)
            : base(logger, progressHudService, sessionService, userInteraction, errorHandlingService, navigationService, platformHelperService, demoService, eventService, settingsService, isKioskAndroidUseCase, isTabletIosUseCase, isKioskUseCase, isUserSignedInUseCase)
        {
        }

        /// <summary>
        /// Without a profile the user goes to a mandatory sign-in screen in membership mode instead
        /// of continuing; after sign-in it starts the activity that the user started on.
        /// </summary>
        protected override Task<bool> NavigateToWhenNoProfile(ActivityType activityType)
        {
            // IsMembership is true for every activity type, and the returned task is the
            // navigation service's own result.
            return _navigationService.Navigate<MandatorySignInViewModel, MandatorySignInViewModelParameter>(new MandatorySignInViewModelParameter
            {
                ActivityType = activityType,
                IsMembership = true
            });
        }
    }
}
