/*
 * Shows a loading text for one second, then hands the stored onboarding parameters back to the
 * navigation flow service so the flow can move to its next step. Before continuing it marks the
 * parameters as non-modal and as having shown the loading screen.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class LoadingViewModel : BaseActivityFlowViewModel
    {
        private readonly ILogger<LoadingViewModel> _logger;

        public LoadingViewModel(ILogger<LoadingViewModel> logger,
            IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            INavigationFlowService navigationFlowService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns void, so whoever raises the appearing event does not wait for the delay or the
        /// continuation.
        /// </summary>
        protected override async void ViewAppearingInitially()
        {
            base.ViewAppearingInitially();
            _logger.LogTrace("Showing LoadingViewModel");
            await Task.Delay(1000);
            // With no parameters nothing is flagged, but Continue is still called with the null
            // value.
            if (OnboardingParameters != null)
            {
                OnboardingParameters.ShowModally = false;
                OnboardingParameters.DidShowLoading = true;
            }
           
            await NavigationFlowService.Continue(OnboardingParameters);
        }

        public string LoadingText => Strings.LoadingView_LoadingText;
    }
}
