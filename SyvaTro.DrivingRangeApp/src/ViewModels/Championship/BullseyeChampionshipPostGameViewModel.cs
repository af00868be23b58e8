/*
 * Shows the final score of a Bullseye championship game and offers three ways out: return, go to
 * the leaderboard, or replay. Prepare turns the score passed in at navigation into display text.
 * Return and leaderboard both pop the navigation stack to the root first and only then end the
 * game through the game service. Replay builds a new game from the current one, starts it, and
 * opens that game's own view model. A session-ended subscription made in the constructor also pops
 * to the root.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.AppCore.Services.Interfaces;

using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Championship
{
    public class BullseyeChampionshipPostGameViewModel : BaseViewModel<BullseyeChampionshipPostGameViewModel.NavigationParameters>
    {
        /// <summary>
        /// Carries only the final score. Prepare formats it into the Points text.
        /// </summary>
        public class NavigationParameters
        {
            public int Points { get; set; }
        }

        private readonly IGameService _gameService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly IProgressHudService _progressHudService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IsKioskUseCase _isKioskUseCase;
        private readonly ITabsNavigationState _tabsNavigationState;

        /// <summary>
        /// The three button labels are read from the localized strings and upper-cased on every
        /// read, so they follow the current language.
        /// </summary>
        public string ReturnButtonText => Strings.BullseyeChampionship_PostGameView_ReturnButtonText.ToUpper();
        public string ReplayButtonText => Strings.BullseyeChampionship_PostGameView_ReplayButtonText.ToUpper();
        public string LeaderboardButtonText => Strings.BullseyeChampionship_PostGameView_LeaderboardButtonText.ToUpper();
        /// <summary>
        /// Checked on every read. Kiosk mode gets its own description text.
        /// </summary>
        public string DescriptionText => _isKioskUseCase.Run() ? Strings.BullseyeChampionship_PostGameView_DescriptionText_Kiosk : Strings.BullseyeChampionship_PostGameView_DescriptionText;
        /// <summary>
        /// Set only in Prepare. It stays null if Prepare receives a null parameter.
        /// </summary>
        public string Points { get; private set; }
        public string PointsLabel => $"{Strings.Points}";
        public ICommand ReturnCommand { get; }
        public ICommand GoToLeaderboardCommand { get; }
        public ICommand ReplayCommand { get; }

        public BullseyeChampionshipPostGameViewModel(IGameService gameService,
                                                     IErrorHandlingService errorHandlingService,
                                                     IProgressHudService progressHudService,
                                                     IQuavitoEventService eventService,
                                                     IMvxNavigationService navigationService,
                                                     IsKioskUseCase isKioskUseCase,
                                                     ITabsNavigationState tabsNavigationState)
            : base(eventService, navigationService)
        {
            _gameService = gameService;
            _errorHandlingService = errorHandlingService;
            _progressHudService = progressHudService;
            _navigationService = navigationService;
            _isKioskUseCase = isKioskUseCase;
            _tabsNavigationState = tabsNavigationState;

            ViewTitle = Strings.BullseyeChampionship_PostGameView_Title.ToUpper();

            ReturnCommand = new MvxAsyncCommand(DoReturnCommand);
            GoToLeaderboardCommand = new MvxAsyncCommand(DoGoToLeaderboardCommand);
            ReplayCommand = new MvxAsyncCommand(DoReplayCommand);
            // Subscribed in the constructor, so a session that ends at any time while this view
            // model exists sends the app back to the root.
            LonglifeEventTokens.Add(EventService.GetEvent<SessionEndedEvent>().Subscribe(OnSessionEnded));
        }

        public override void Prepare(NavigationParameters parameter)
        {
            // With no parameter, Points is left unset and the view shows no score.
            if(parameter == null)
            {
                return;
            }
            
            // The integer is formatted with the current culture, for example 42 becomes "42".
            Points = $"{parameter.Points}";
        }

        private async Task DoReturnCommand()
        {
            // The view is popped to the root before EndGame is awaited, so the game ends after
            // navigation has finished.
            await _navigationService.ChangePresentation(new MvxPopToRootPresentationHint());
            await _gameService.EndGame();
        }

        private async Task DoGoToLeaderboardCommand()
        {
            // The flag is set before the tab change so the leaderboard tab can see that it was
            // opened from the championship.
            _tabsNavigationState.IsFromBullsEyeChampionship = true;

            await _navigationService.ChangePresentation(new MvxPopToRootPresentationHint());
            // The tab is switched only after popping to the root, so the leaderboard opens on a
            // clean stack.
            await _navigationService.ChangePresentation(new MvxChangeTabPresentationHint(typeof(Games.GamesLeaderboardsViewModel)));

            await _gameService.EndGame();
        }

        private async Task DoReplayCommand()
        {
            try
            {
                _progressHudService.Show(Strings.LoadingView_LoadingText);

                // The current game is the template for the new one. The token source cancels after
                // 10 seconds, and a timeout or any other failure from CreateGame or StartGame goes
                // to the catch block.
                await _gameService.CreateGame(_gameService.CurrentGame, new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10.0f)).Token);
                await _gameService.StartGame();

                // The progress HUD is dismissed here on success. The catch path also dismisses it
                // before notifying the user and popping to the root.
                _progressHudService.Dismiss();

                var parameter = new ActivityOnboardingParameters();
                // CurrentGame is read again after CreateGame and StartGame, and its template
                // supplies the type of view model to open.
                await NavigationService.Navigate<ActivityOnboardingParameters>(_gameService.CurrentGame.Template.ViewModelType, parameter);
            }
            catch(Exception ex)
            {
                // The HUD is dismissed first so the error notice is not hidden behind it.
                _progressHudService.Dismiss();
                _errorHandlingService.NotifyUser(ex, GetType());
                await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
            }
        }

        private void OnSessionEnded()
        {
            // The handler returns void, so the navigation task is discarded rather than awaited.
            _ = _navigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }
    }
}
