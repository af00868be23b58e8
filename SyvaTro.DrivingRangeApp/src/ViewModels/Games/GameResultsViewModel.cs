/*
 * Backs the end-of-game results screen. Navigation passes in the leaderboard items, which Prepare
 * stamps with the template's score unit, marks inactive and sorts by primary score; it also builds
 * a secondary-winner line when the template asks for one. ViewAppearing then derives the game
 * name, winner names, tie flag and trophy image from the game service's ranked players. Initialize
 * subscribes, on the UI thread, to session-ended and demo-mode events, either of which can pop
 * navigation to the root. The commands quit after confirmation, open the leaderboard screen with
 * the same item list, recreate and restart the game, or toggle the phone results panel.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using SyvaTro.AppCore.Models.EventService;
    using SyvaTro.AppCore.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.Extensions;
    using SyvaTro.DrivingRangeApp.Models.Events.Analytics;
    using SyvaTro.DrivingRangeApp.Models.Events.Demo;
    using SyvaTro.DrivingRangeApp.Models.Events.Game;
    using SyvaTro.DrivingRangeApp.Models.Events.Session;
    using SyvaTro.DrivingRangeApp.Models.Games;
    using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;
    using SyvaTro.DrivingRangeApp.Navigation;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    /// <summary>
    /// Results view model.
    /// </summary>
    public class GameResultsViewModel : BaseViewModel<List<GameLeaderBoardItem>>
    {
        private readonly IQuavitoEventService _eventService;
        private readonly IGameService _gameService;
        private readonly IProgressHudService _progressHudService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly ISettingsService _settingsService;

        private string _gameName;
        private string _winnerName;
        private string _secondaryWinnerName;
        private bool _showSecondaryWinner;
        private bool _tiedWinners;
        /// <summary>
        /// Flipped by TogglePhoneResultsCommand and reset to false by Prepare.
        /// </summary>
        private bool _showPhoneFinalResults;
        private List<GameLeaderBoardItem> _leaderBoardPlayers;
        private string _trophyImagePath;

        public IUserInteraction UserInteraction { get; }

        public GameResultsViewModel(
            IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            IUserInteraction userInteraction,
            IGameService gameService,
            IProgressHudService progressHudService,
            IErrorHandlingService errorHandlingService,
            ISettingsService settingsService)
        : base(eventService, navigationService)
        {
            UserInteraction = userInteraction;
            _eventService = eventService;
            _gameService = gameService;
            _progressHudService = progressHudService;
            _errorHandlingService = errorHandlingService;
            _settingsService = settingsService;

            SetupCommands();
        }

        private void SetupCommands()
        {
            QuitGameCommand = new MvxAsyncCommand(QuitGame);
            ShareResultsCommand = new MvxAsyncCommand(() => NavigationService.Navigate<GameResultsLeaderboardViewModel, List<GameLeaderBoardItem>>(LeaderBoardPlayers));
            PlayAgainCommand = new MvxAsyncCommand(DoPlayAgainCommand);
            TogglePhoneResultsCommand = new MvxCommand(() =>
            {
                ShowPhoneFinalResults = !ShowPhoneFinalResults;
            });
        }

        public override void Prepare(List<GameLeaderBoardItem> parameter)
        {
            // Prepare needs a current game and a non-null list.
            var shortUnit = _gameService.CurrentGame.Template.ScoreShortUnit;
            // The passed items are changed in place, so the same objects, with the unit set and
            // IsActive cleared, also reach the leaderboard screen through ShareResultsCommand.
            foreach (var gameLeaderBoardItem in parameter)
            {
                gameLeaderBoardItem.ScoreShortUnit = shortUnit;
                gameLeaderBoardItem.IsActive = false;
            }

            // OrderByDescending is a stable sort: primary scores 5, 9, 9 become 9, 9, 5, with the
            // two nines kept in their original order.
            LeaderBoardPlayers = parameter.OrderByDescending(x => x.PrimaryScore).ToList();

            if (_gameService.CurrentGame.Template.ShowSecondaryWinner)
            {
                // Sorting ascending and taking the last element gives the highest secondary score;
                // among ties the last one in list order wins. The list must hold at least one
                // item, since the result is dereferenced next.
                var winner = parameter.OrderBy(x => x.SecondaryScore).ToList().LastOrDefault();

                // For a winner named Ann with secondary score 240 this reads "Ann - 240 ", then
                // the localized total word and the short unit.
                SecondaryWinnerName = $"{winner.Name} - {winner.SecondaryScore} " + Resources.Strings.Total + " " + shortUnit;
                ShowSecondaryWinner = true;
            }

            // Each Prepare starts with the phone results hidden.
            ShowPhoneFinalResults = false;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Tokens are kept in LonglifeEventTokens, and both handlers run on the UI thread.
            LonglifeEventTokens.Add(EventService.GetEvent<SessionEndedEvent>().Subscribe(OnSessionEnded, ThreadOption.UIThread));
            LonglifeEventTokens.Add(EventService.GetEvent<DemoModeActivationChangeEvent>().Subscribe(OnDemoModeActivationChanged, ThreadOption.UIThread));
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Without a current game the displayed values are left as they were.
            if (_gameService.CurrentGame != null)
            {
                GameName = _gameService.CurrentGame.Template.GameName;
                var playersByRank = _gameService.CurrentGame.PlayersByRank;
                // With several players, a tie means the top two totals are equal, and every player
                // sharing the top total is named. Totals 12, 12, 8 for Ann, Bo and Cy give
                // TiedWinners true and "ANN & BO".
                if (playersByRank.Count > 1)
                {
                    TiedWinners = playersByRank.First().TotalScore == playersByRank[1].TotalScore;

                    var winners = playersByRank.Where(p => p.TotalScore == playersByRank.First().TotalScore);
                    WinnerName = string.Join(" & ", winners.Select(x => x.Name).ToArray()).ToUpper();
                }
                else
                {
                    TiedWinners = false;
                    // PlayersByRank must hold at least one player for First to succeed.
                    WinnerName = playersByRank.First().Name.ToUpper();
                }

                TrophyImagePath = TiedWinners ? "image_trophy_tie" : "image_trophy_winner";

                // SecondaryWinnerName is set in Prepare, not here, and is announced again now that
                // the view is appearing.
                RaisePropertyChanged(() => SecondaryWinnerName);
            }
        }

        public void OnSessionEnded()
        {
            // The presentation change is started but not awaited.
            NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }

        /// <summary>
        /// Only switching demo mode off ends the screen; switching it on is ignored.
        /// </summary>
        private void OnDemoModeActivationChanged(bool enabled)
        {
            if (!enabled)
            {
                OnSessionEnded();
            }
        }

        public Game CurrentGame => _gameService.CurrentGame;

        public bool IsKioskMode => _settingsService.KioskMode;

        public string ScoreShortUnit => CurrentGame?.Template?.ScoreShortUnit;

        public string MaxScoreString => CurrentGame?.Template?.MaxScoreString;

        public string GameName
        {
            get => _gameName;
            private set => SetProperty(ref _gameName, value);
        }

        public string WinnerName
        {
            get => _winnerName;
            private set => SetProperty(ref _winnerName, value);
        }

        public string SecondaryWinnerName
        {
            get => _secondaryWinnerName;
            private set => SetProperty(ref _secondaryWinnerName, value);
        }

        public bool ShowSecondaryWinner
        {
            get => _showSecondaryWinner;
            private set => SetProperty(ref _showSecondaryWinner, value);
        }

        public bool TiedWinners
        {
            get => _tiedWinners;
            private set => SetProperty(ref _tiedWinners, value);
        }

        public bool ShowPhoneFinalResults
        {
            get => _showPhoneFinalResults;
            private set => SetProperty(ref _showPhoneFinalResults, value);
        }

        public List<GameLeaderBoardItem> LeaderBoardPlayers
        {
            get => _leaderBoardPlayers;
            private set => SetProperty(ref _leaderBoardPlayers, value);
        }

        public string TrophyImagePath
        {
            get => _trophyImagePath;
            private set => SetProperty(ref _trophyImagePath, value);
        }

        public MvxAsyncCommand QuitGameCommand { get; private set; }

        public MvxAsyncCommand ShareResultsCommand { get; private set; }

        public MvxAsyncCommand PlayAgainCommand { get; private set; }

        public MvxCommand TogglePhoneResultsCommand { get; private set; }

        /// <summary>
        /// Publishes two events for one share click: the game name on the game event and the game
        /// type on the analytics event. It needs a current game.
        /// </summary>
        public void ShareResultsClickedEvent()
        {
            _eventService.GetEvent<GameShareResultsClickedEvent>().Publish(_gameService.CurrentGame.Template.GameName);
            _eventService.GetEvent<GameShareResultsClickedAnalyticsEvent>().Publish(_gameService.CurrentGame.Template.GameType);
        }

        private async Task QuitGame()
        {
            // A result of 0 counts as confirmation. Confirm is the first button label passed, with
            // an empty title.
            var confirmed = await UserInteraction.ConfirmAsync(
                string.Empty,
                Resources.Strings.GamesConfirmQuitGameText,
                Resources.Strings.Confirm,
                Resources.Strings.Cancel) == 0;

            if (!confirmed)
            {
                return;
            }

            // A failure in EndGame is reported to the user but does not stop the pop to root
            // below.
            try
            {
                _gameService.EndGame();
            }
            catch (Exception e)
            {
                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(QuitGame));
            }

            await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }

        private async Task DoPlayAgainCommand()
        {
            try
            {
                _progressHudService.Show(Resources.Strings.LoadingView_LoadingText);

                // The current game is passed to CreateGame as the basis for the new one, with a
                // token that cancels after 10 seconds.
                await _gameService.CreateGame(_gameService.CurrentGame, new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);

                await _gameService.StartGame();

                // Dismissed here on success; the failure path dismisses it in the catch block.
                _progressHudService.Dismiss();

                // Navigates with fresh, empty onboarding parameters to the view model type the
                // template names.
                await NavigationService.Navigate(_gameService.CurrentGame.Template.ViewModelType, new Models.Bays.ActivityOnboardingParameters());
            }
            catch (Exception e)
            {
                // Any failure while creating, starting or navigating hides the progress indicator,
                // reports the error and returns to the root.
                _progressHudService.Dismiss();
                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(DoPlayAgainCommand));
                await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
            }
        }
    }
}
