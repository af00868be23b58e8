/*
 * Shows the introduction to the find-my-distance activity and decides where the flow goes next.
 * Continue loads the current bag and checks whether every club in it is retired. It then writes
 * the next view model type and flags into the shared OnboardingParameters and navigates to that
 * type, passing the same parameters object on. Closing first runs any bay-selection cancellation
 * callback, then the base close, and then ends the session activity with a ten-second timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    public class FindMyDistanceInfoViewModel : BaseActivityFlowViewModel
    {
        private readonly IBagRepository _bagRepository;
        private readonly AreAllCubsRetiredUseCase _areAllCubsRetiredUseCase;
        private readonly ISessionService _sessionService;

        /// <summary>
        /// Auto-property override with no initializer, so it stays false unless something sets it.
        /// </summary>
        protected override bool FinishCurrentActivityOnPop { get; set; }

        public IMvxAsyncCommand ContinueCommand { get; }

        public string ContinueButtonText => Strings.Continue;

        public string DescriptionText => Strings.FindMyDistanceInfoDescription;

        public string FindMyDistanceImageTopTitle => Strings.FindMyDistanceImageTopTitle;

        public string FindMyDistanceImageBottomTitle => Strings.FindMyDistanceImageBottomTitle;

        public FindMyDistanceInfoViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            IBagRepository bagRepository,
            AreAllCubsRetiredUseCase areAllCubsRetiredUseCase,
            ISessionService sessionService) : base(
            eventService: eventService,
            navigationService: navigationService,
            navigationFlowService: navigationFlowService)
        {
            _bagRepository = bagRepository;
            _areAllCubsRetiredUseCase = areAllCubsRetiredUseCase;
            _sessionService = sessionService;

            ContinueCommand = new MvxAsyncCommand(DoContinueCommand);
        }

        protected override async Task DoCloseCommand()
        {
            // The cancellation callback receives whether a bay was selected at least once. It is
            // awaited before the base close runs.
            if (OnboardingParameters?.BaySelectionCancelled != null)
            {
                await OnboardingParameters.BaySelectionCancelled.Invoke(OnboardingParameters.HasSelectedBayOnce);
            }

            await base.DoCloseCommand();
            // Runs only after the base close has finished. The token cancels after 10 seconds, so
            // a slow session end does not hold up the close for longer than that.
            await _sessionService.EndActivity(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
        }

        private async Task DoContinueCommand()
        {
            var currentBag = await _bagRepository.GetCurrentBag();
            // Both lookups are awaited one after the other before any branch is chosen. The
            // retired check runs even when there is no bag.
            var isAllClubsRetiredFromBag = await _areAllCubsRetiredUseCase.Run();

            // if no bag, direct to Player Bag Settings to initiate a new automatic bag
            if (currentBag.IsNullOrEmpty())
            {
                PrepareNewBagParameters();
            }

            // if all clubs are retired, navigate to the Player Bag screen and preselect empty clubs
            else if (isAllClubsRetiredFromBag)
            {
                PrepareEmptyBagParameters();
            }

            // regular bag as a default action
            else
            {
                PrepareBagParameters();
            }

            // The target type is read back from the value the Prepare method just stored. If
            // OnboardingParameters is null, every Prepare method returned early and the type
            // expression evaluates to null.
            await NavigationService.Navigate<ActivityOnboardingParameters>(
                OnboardingParameters?.FindMyDistanceParameters.NextFindMyDistanceViewModel, OnboardingParameters);
        }

        /// <summary>
        /// With no bag, the flag marks the bag as not yet created and routes to the bag editor.
        /// </summary>
        private void PrepareNewBagParameters()
        {
            if (OnboardingParameters == null)
                return;

            OnboardingParameters.IsBagCreated = false;
            OnboardingParameters.ShowAnimated = false;
            OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel = typeof(PlayerEditMyBagViewModel);
        }

        /// <summary>
        /// With every club retired, the bag counts as created but routes to the same bag editor as
        /// a missing bag. The only difference is the IsBagCreated flag.
        /// </summary>
        private void PrepareEmptyBagParameters()
        {
            if (OnboardingParameters == null)
                return;

            OnboardingParameters.IsBagCreated = true;
            OnboardingParameters.ShowAnimated = false;
            OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel = typeof(PlayerEditMyBagViewModel);
        }

        /// <summary>
        /// This default path leaves IsBagCreated as it was and routes to club selection instead of
        /// the editor.
        /// </summary>
        private void PrepareBagParameters()
        {
            if (OnboardingParameters == null)
                return;

            OnboardingParameters.ShowAnimated = false;
            OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel = typeof(SelectClubsFromBagViewModel);
        }
    }
}
