/*
 * Runs the game lobby shown before a game starts: it shows the chosen bay's name, tracks keyboard
 * height and offers the player and settings tabs, leaving out settings for virtual golf. Starting
 * a game, by command or by a StartGameEvent, first checks that the game service has a current game
 * template. It then runs the template's optional start callback with the onboarding parameters and
 * moves to the how-to screen. Closing reports the cancellation through the onboarding parameters'
 * callback and returns to the root screen.
 */
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games {
  public class GamesLobbyViewModel : BaseActivityFlowViewModel, IBaseViewPagerViewModel {
    private readonly ILogger<GamesLobbyViewModel> _logger;
    private readonly IMvxViewModelLoader _viewModelLoader;
    private readonly ISessionService _sessionService;
    private readonly IGameService _gameService;
    private readonly IPlatformHelperService _platformHelperService;
    private readonly IErrorHandlingService _errorHandlingService;

    // Backing fields
    private string _selectedBayName;
    private int _keyBoardHeight;
    private BaseViewPagerChildViewModel[] _childViewModels;

    /// <summary>
    /// The view handles this interaction. It is raised just before navigating to the how-to screen.
    /// </summary>
    public IMvxInteraction Interaction => _interaction;
    private readonly MvxInteraction _interaction = new MvxInteraction();

    public GamesLobbyViewModel(ILogger<GamesLobbyViewModel> logger, IMvxNavigationService navigationService, IQuavitoEventService eventService, IMvxViewModelLoader viewModelLoader, ISessionService sessionService, IGameService gameService, INavigationFlowService navigationFlowService, IPlatformHelperService platformHelperService, IErrorHandlingService errorHandlingService) : base(eventService, navigationService, navigationFlowService) {
      _logger = logger;
      _viewModelLoader = viewModelLoader;
      _sessionService = sessionService;
      _gameService = gameService;
      _platformHelperService = platformHelperService;
      _errorHandlingService = errorHandlingService;

      CloseGameCommand = new MvxAsyncCommand(DoCloseGameCommand);
      StartGameCommand = new MvxAsyncCommand(DoStartGameCommand);
      ShowChildViewModelsCommand = new MvxAsyncCommand(DoShowChildViewModelsCommand);
    }

    public override async Task Initialize() {
      await base.Initialize();

      // Create Child ViewModels
      if (_platformHelperService.Platform == Services.Platform.IOS) {
        var childViewModels = new List<BaseViewPagerChildViewModel>() {
          _viewModelLoader.CreateViewModel<GamesPlayerTabViewModel>(),
        };

        if (!IsVirtualGolf) {
          childViewModels.Add(_viewModelLoader.CreateViewModel<GamesSettingsTabViewModel>());
        }

        ChildViewModels = childViewModels.ToArray();
      }

      var bay = _sessionService.Bay;
      // A dynamic bay shows a localized name instead of its own. With no bay, null is passed to
      // the setter and through FixBayName.
      if (bay?.IsDynamic == true) {
        SelectedBayName = Strings.DynamicBayGrass;
      }
      else {
        SelectedBayName = bay?.Name;
      }
    }

    public override void ViewAppearing() {
      base.ViewAppearing();
      // Event subscriptions are added on each appearance and stored in EventTokens, and their
      // handlers run on the UI thread.
      SetupEvents();
    }

    private void SetupEvents() {
      EventTokens.Add(EventService.GetEvent<KeyboardChangedEvent>().Subscribe(OnKeyBoardChangedEvent, ThreadOption.UIThread));
      EventTokens.Add(EventService.GetEvent<StartGameEvent>().Subscribe(OnStartGameEvent, ThreadOption.UIThread));
    }

    private void OnStartGameEvent() {
      // Lets a StartGameEvent start the game through the same command as the button, subject to
      // its CanExecute.
      if (StartGameCommand.CanExecute()) {
        StartGameCommand.Execute();
      }
    }

    public override void Prepare(ActivityOnboardingParameters parameter) {
      base.Prepare(parameter);
      // Records that a bay was picked. The flag is later passed to BaySelectionCancelled when the
      // lobby is closed.
      OnboardingParameters.HasSelectedBayOnce = true;
    }

    /// <summary>
    /// Evaluated again on each read of IsVirtualGolf. Only the play-courses and closest-to-pin
    /// types count, and having no current activity gives false.
    /// </summary>
    private bool GetIsVirtualGolf() {
      if (_sessionService.CurrentActivity == null) {
        return false;
      }

      var activityType = ActivityTypeId.TypeFromId(_sessionService.CurrentActivity.Type);
      return activityType == ActivityType.VirtualGolfPlayCourses
             || activityType == ActivityType.VirtualGolfClosestToPin;
    }

    public BaseViewPagerChildViewModel[] ChildViewModels {
      get => _childViewModels;
      private set => SetProperty(ref _childViewModels, value);
    }

    public string SelectedBayName {
      get => _selectedBayName;
      set {
        // The stored value is whatever FixBayName returns, which need not match the assigned text.
        _selectedBayName = StringFormatHelper.FixBayName(value);
        RaisePropertyChanged(() => SelectedBayName);
      }
    }

    public int KeyBoardHeight {
      get => _keyBoardHeight;
      set {
        _keyBoardHeight = value;
        RaisePropertyChanged(() => KeyBoardHeight);
      }
    }

    public bool IsVirtualGolf => GetIsVirtualGolf();
    public string StartGameTestIdentifier => "GameLobby_StartGameButtonId";

    private void OnKeyBoardChangedEvent(int keyBoardHeight) {
      KeyBoardHeight = keyBoardHeight;
    }

    public IMvxAsyncCommand CloseGameCommand { get; }
    private async Task DoCloseGameCommand() {
      // The cancellation callback is optional and is awaited before the navigation stack is popped
      // to root.
      if (OnboardingParameters.BaySelectionCancelled != null)
      {
        await OnboardingParameters.BaySelectionCancelled(OnboardingParameters.HasSelectedBayOnce);
      }

      await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
    }

    public IMvxAsyncCommand StartGameCommand { get; }
    private async Task DoStartGameCommand() {
      // Without a game template there is nothing to start, so the problem is logged, tracked and
      // shown to the user, and the app returns to root.
      if (_gameService?.CurrentGame?.Template == null) {
        var errorMsg = $"Could not start game! GameService==null ({_gameService == null}) GameService.CurrentGame==null ({_gameService?.CurrentGame == null}) GameService.CurrentGame.Template==null ({_gameService?.CurrentGame?.Template == null}";
        _logger.LogError(errorMsg);
        var exception = new NullReferenceException(errorMsg);
        _errorHandlingService.TrackHandledException(exception);
        await _errorHandlingService.NotifyUserAsync(exception, GetType(), true);
        await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        return;
      }

      // The callback runs before navigation, so any changes it makes to OnboardingParameters carry
      // into the how-to screen.
      if (_gameService.CurrentGame.Template.CallbackWhenStarting != null) {
        await _gameService.CurrentGame.Template.CallbackWhenStarting(OnboardingParameters);
      }

      // A template without a ViewModelType stops here and no navigation happens. The how-to screen
      // is pushed non-modally.
      if (_gameService.CurrentGame?.Template.ViewModelType != null) {
        OnboardingParameters.ShowModally = false;
        _interaction.Raise();
        await NavigationService.Navigate<GameHowToViewModel, ActivityOnboardingParameters>(OnboardingParameters);
      }
    }

    public IMvxAsyncCommand ShowChildViewModelsCommand { get; }
    /// <summary>
    /// Both navigations start at once, and the command completes when all of them finish. The
    /// settings tab is left out for virtual golf, as in Initialize.
    /// </summary>
    private async Task DoShowChildViewModelsCommand() {
      var tasks = new List<Task>();

      tasks.Add(NavigationService.Navigate<GamesPlayerTabViewModel>());

      if (!IsVirtualGolf) {
        tasks.Add(NavigationService.Navigate<GamesSettingsTabViewModel>());
      }

      await Task.WhenAll(tasks);
    }
  }
}
