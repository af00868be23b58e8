/*
 * Shows the Bullseye championship rules and moves the flow into the game when the user continues.
 * The rules text is chosen once at construction, with a kiosk variant for iOS tablets and kiosks.
 * Continuing starts the game held by the game service, then navigates to the view model type named
 * by that game's template, passing the same onboarding parameters. Closing ends the game before
 * the base pops to root.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Championship
{
    public class BullseyeChampionshipRulesViewModel : BaseActivityFlowViewModel
    {
        private readonly IGameService _gameService;
        private readonly IErrorHandlingService _errorHandlingService;

        public string ContinueButtonText => Strings.Continue.ToUpper();

        public string RulesDescriptionText { get; }

        public ICommand ContinueCommand { get; }

        public BullseyeChampionshipRulesViewModel(
            IGameService gameService,
            IErrorHandlingService errorHandlingService,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            IsKioskUseCase isKioskUseCase,
            IsTabletIosUseCase isTabletIosUseCase
            ) : base(eventService, navigationService, navigationFlowService)
        {
            _gameService = gameService;
            _errorHandlingService = errorHandlingService;

            // The || short-circuits, so the kiosk check runs only when the device is not an iOS
            // tablet.
            RulesDescriptionText = isTabletIosUseCase.Run() || isKioskUseCase.Run()
                ? Strings.BullseyeChampionship_RulesViewModel_Description_Kiosk
                : Strings.BullseyeChampionship_RulesViewModel_Description;

            ViewTitle = Strings.BullseyeChampionshipRulesViewModel_ViewTitle;



            ContinueCommand = new MvxCommand(DoContinueCommand);
        }

        /// <summary>
        /// This runs as async void under a synchronous MvxCommand, so the try/catch is what keeps
        /// start and navigation failures from escaping.
        /// </summary>
        private async void DoContinueCommand()
        {
            // Without a current game the user is notified and nothing is started.
            if (_gameService.CurrentGame == null)
            {
                await _errorHandlingService.NotifyUserAsync(null, _gameService.GetType(), true, nameof(_gameService.CurrentGame));

                return;
            }

            try
            {
                // The game is started before navigating, and the target view model type comes from
                // the current game's template; if starting throws, no navigation happens.
                await _gameService.StartGame();
                await NavigationService.Navigate<ActivityOnboardingParameters>(
                    _gameService.CurrentGame.Template.ViewModelType, OnboardingParameters);
            }
            catch (Exception ex)
            {
                await _errorHandlingService.NotifyUserAsync(ex, GetType(), true, nameof(DoContinueCommand));
            }
        }

        protected override async Task DoCloseCommand()
        {
            // EndGame is awaited first; if it throws, the base close does not run.
            await _gameService.EndGame();

            await base.DoCloseCommand();
        }
    }
}
