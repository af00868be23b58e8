/*
 * Prepares the instructions screen shown before a game starts. It reads everything from the game
 * service's current game once, in the constructor: the template's instructions for its round
 * count, a round-count label, the distance setting's display name, and one of two illustrations
 * chosen by that setting's raw value. Those four properties have private setters and are not
 * recomputed afterwards. The start command starts the game through the service, then navigates to
 * the view model type named by the template. The close command pops to root when there is no
 * current game, and otherwise closes only this screen.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    using System.Threading.Tasks;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using SyvaTro.AppCore.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.Extensions;
    using SyvaTro.DrivingRangeApp.Models.Bays;
    using SyvaTro.DrivingRangeApp.Navigation;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    /// <summary>
    /// How to view model for games.
    /// </summary>
    public class GameHowToViewModel : BaseActivityFlowViewModel
    {
        private readonly IGameService _gameService;
        private readonly IErrorHandlingService _errorHandlingService;

        private string _description;
        private string _roundCount;
        private string _distanceSetting;
        private string _illustrationName;

        public GameHowToViewModel(
            IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            IGameService gameService,
            INavigationFlowService navigationFlowService,
            IErrorHandlingService errorHandlingService)
        : base(eventService, navigationService, navigationFlowService)
        {
            _gameService = gameService;
            _errorHandlingService = errorHandlingService;

            // The number of rounds is passed in so the instructions text can depend on it.
            Description = _gameService.CurrentGame.Template.Instructions(_gameService.CurrentGame.NumberOfRounds);

            // Find returns null when no setting has this id, so the game must carry both settings
            // read here. For a selected value of 3 the label becomes "3 " followed by the
            // localized rounds text.
            RoundCount = _gameService.CurrentGame.GameSettings.Find(x =>
                                                                    x.GameSettingId.Equals("TM_1_RoundNumberSetting"))
                                                                    .SelectedOption.Value + " " +
                         Resources.Strings.GamesHowToRoundText;

            DistanceSetting = _gameService.CurrentGame.GameSettings.Find(x =>
                                                                         x.GameSettingId.Equals("TM_1_DistanceSetting"))
                                                                         .SelectedOption.DisplayName.ToTitleCase();

            // Reads the same distance setting as above but takes its raw value rather than its
            // display name, which the cast requires to be a string.
            var value = (string)_gameService.CurrentGame.GameSettings.Find(x =>
                                                                           x.GameSettingId.Equals("TM_1_DistanceSetting")).SelectedOption.Value;

            // Only an exact, case-sensitive match with "Carry" picks the carry illustration; every
            // other value picks the total one.
            IllustrationName = value.Equals("Carry") ?
                _gameService.CurrentGame.Template.GameHowToCarryIllustrationName :
                _gameService.CurrentGame.Template.GameHowToTotalIllustrationName;

            StartGameCommand = new MvxAsyncCommand(DoStartGameCommand);
        }

        public string Description
        {
            get => _description;
            private set => SetProperty(ref _description, value);
        }

        public string RoundCount
        {
            get => _roundCount;
            private set => SetProperty(ref _roundCount, value);
        }

        public string DistanceSetting
        {
            get => _distanceSetting;
            private set => SetProperty(ref _distanceSetting, value);
        }

        public string IllustrationName
        {
            get => _illustrationName;
            private set => SetProperty(ref _illustrationName, value);
        }

        public string Title => Resources.Strings.GamesHowToTitle;

        public string SettingsOverviewHeader => Resources.Strings.GamesHowToSettingsOverviewHeader;

        public string Continue => Resources.Strings.Continue;

        public string StartGameTestIdentifier => "GameHowTo_StartGameButtonId";

        public IMvxAsyncCommand StartGameCommand { get; }

        private async Task DoStartGameCommand()
        {
            if (_gameService.CurrentGame == null)
            {
                await _errorHandlingService.NotifyUserAsync(null, _gameService.GetType(), true, nameof(_gameService.CurrentGame));
                return;
            }

            // The game is started before navigating, so the activity screen opens on a running
            // game.
            await _gameService.StartGame();

            await NavigationService.Navigate<ActivityOnboardingParameters>(_gameService.CurrentGame.Template.ViewModelType, OnboardingParameters, null, default);
        }

        protected override async Task DoCloseCommand()
        {
            if (_gameService.CurrentGame == null)
            {
                // Without a current game the whole navigation stack is popped to root rather than
                // closing just this screen.
                await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint(), default);
                return;
            }

            await NavigationService.Close(this, default);
        }
    }
}
