/*
 * Runs the home screen of the driving range app. It builds the tile layout the view binds to, runs
 * the commands behind those tiles, and tracks sign-in, bay, demo and quick-login PIN state. The
 * constructor stores services, creates the tile commands, reads the championship configuration
 * once and subscribes to app events. ViewAppearing then refreshes the login, bay and profile state
 * and builds the layout on the first appearance. SetRows chooses tablet or phone rows and also
 * rebuilds the flat HomeItems list, and the event handlers and the heartbeat patch or rebuild that
 * layout as the site, language, demo mode, profile, PIN and championship state change. The nested
 * interfaces, item classes and enums describe the HomeItems tiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Color;
using MvvmCross.ViewModels;
using Serilog;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Droid.Views.QuickLogin;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Events.Course;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Language;
using SyvaTro.DrivingRangeApp.Models.Events.Pin;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Repository.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Kiosk;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.ViewModels.Home
{
    /// <summary>
    /// EventService, NavigationService, LonglifeEventTokens, DemoModeEnabled, ViewTitle and
    /// OnDemoModeActivationChange are not declared in this class and come from BaseViewModel or its
    /// ancestors. Much of the state here is written from background threads (PIN events, login
    /// changes, Task.Run calls) as well as from the main thread.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// CheckBullsEyeChampionshipValidity pushes false into this subject when the championship
        /// has expired, and no code in this class pushes true. Because a plain Subject keeps no
        /// last value, a subscriber that attaches after that push never sees it.
        /// </summary>
        public readonly ISubject<bool> IsChampionshipAvailableState = new Subject<bool>();
        private readonly ILogger<HomeViewModel> _logger;
        private readonly IUserInteraction _userInteraction;
        private readonly IGameService _gameService;
        private readonly INavigationFlowService _navigationFlowService;
        private readonly IMvxNavigationService _navigationService;

        private readonly IVirtualGolfService _virtualGolfService;
        private readonly ISettingsService _settingsService;
        private readonly ISessionService _sessionService;
        private readonly IProfileService _profileService;
        private readonly ILoginService _loginService;
        private readonly ISiteService _siteService;
        private readonly ISupportService _supportService;
        private readonly IDemoService _demoService;
        private readonly IInactivityTimerService _inactivityTimerService;
        private readonly IDebugService _debugService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly ILanguageService _languageService;
        private readonly IHeartBeatService _heartBeatService;
        private readonly IsTabletUseCase _isTabletUseCase;
        private readonly IsAndroidUseCase _isAndroidUseCase;
        private readonly IsUserSignedInUseCase _isUserSignedInUseCase;

        private readonly IPinServerService _pinServerService;
        private readonly IsKioskAndroidUseCase _isAndroidKioskUseCase;
        private readonly IsBullsEyeChampionshipExpiredUseCase _isBullsEyeChampionshipExpiredUseCase;
        private readonly IsKioskUseCase _isKioskUseCase;
        private readonly ShowsVGUseCase _showsVGUseCase;

        /// <summary>
        /// ViewDestroy disposes this composite. No code in this class adds anything to it.
        /// </summary>
        public readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();
        /// <summary>
        /// Holds the expiration date read in the constructor. The heartbeat and
        /// CheckChampionshipAvailability read the date from the repository again, but this field
        /// keeps the constructor-time value for card titles and tile dates.
        /// </summary>
        private readonly DateTime _championshipExpirationDate;
        private readonly IQrCodeProvider _qrCodeProvider;
        private readonly IAppConfigurationRepository _appConfigurationRepository;
        /// <summary>
        /// Creates every command in the constructor except SignOutCommand, which is a plain
        /// MvxCommand built without it.
        /// </summary>
        private readonly CommandDebouncer _commandDebouncer = new CommandDebouncer();
        /// <summary>
        /// Set only when the championship tile opens the quick-login overlay on an Android kiosk.
        /// It is cleared when the overlay is hidden, when the OIDC login view is dismissed, or
        /// after OnProfileUpdated has started the championship.
        /// </summary>
        private bool _isQuickLoginForChampionship;
        /// <summary>
        /// Set to true by NewAppPromptShouldShow on its first call, whatever that call returns.
        /// </summary>
        private bool _hasShownNewAppPrompt;
        private bool _showSignOutButton;
        private bool _isBaySelected;
        private string _selectedBayName;
        /// <summary>
        /// Becomes true at the end of the first ViewAppearing. That call alone builds the rows and
        /// starts the PIN login from ViewAppearing.
        /// </summary>
        private bool _viewHasAppeared;
        private string _profilePictureUrl;
        /// <summary>
        /// Kept apart from LonglifeEventTokens so that SetupEvents can replace it and Dispose can
        /// release it.
        /// </summary>
        private TacSubscriptionToken _vgStartEventSubscriptionToken;
        private string _quickLoginPinCode;
        private string _quickLoginQrCode;
        private bool _quickLoginVisible;
        private bool _isConnected;
        private string _playerName;
        private bool _quickLoginOverlayVisible;

        /// <summary>
        /// Holds at most six cards (see SetupWelcomePlayersItems). It is emptied when a profile
        /// update arrives and no user is signed in.
        /// </summary>
        public MvxObservableCollection<WelcomePlayerItem> WelcomePlayerItems { get; } =
            new MvxObservableCollection<WelcomePlayerItem>();

        public string SyvaTroLogoPath { get; } = "logo_syvatro_white";

        /// <summary>
        /// The order matters. Services are stored first, commands are created before anything can
        /// set IsConnected (its setter calls RestartQuickLoginCommand), and event subscriptions are
        /// made last so that no handler runs before the commands and championship fields exist.
        /// </summary>
        public HomeViewModel(
            IQuavitoEventService eventService, IMvxNavigationService navigationService,
            INetworkService networkService, IUserInteraction userInteraction,
            IGameService gameService, IPlatformHelperService platformHelperService,
            INavigationFlowService navigationFlowService, ISessionService sessionService,
            ISettingsService settingsService, IProfileService profileService,
            ILoginService loginService, IVirtualGolfService virtualGolfService,
            ILogger<HomeViewModel> logger, ISiteService siteService,
            ISupportService supportService,
            IDebugService debugService, IDebugSettingsService debugSettingsService,
            ILanguageService languageService, IDemoService demoService,
            IInactivityTimerService inactivityTimerService,
            IsUserSignedInUseCase isUserSignedInUseCase,
            IPinServerService pinServerService,
            IsKioskAndroidUseCase isAndroidKioskUseCase,
            IsKioskUseCase isKioskUseCase,
            ShowsVGUseCase showsVGUseCase,
            IQrCodeProvider qrCodeProvider,
            IAppConfigurationRepository appConfigurationRepository,
            IsBullsEyeChampionshipExpiredUseCase isBullsEyeChampionshipExpiredUseCase,
            IHeartBeatService heartBeatService,
            IsTabletUseCase isTabletUseCase,
            IsAndroidUseCase isAndroidUseCase) : base(eventService, navigationService)
        {
            _userInteraction = userInteraction;
            _gameService = gameService;
            _navigationFlowService = navigationFlowService;
            _navigationService = navigationService;
            _settingsService = settingsService;
            _sessionService = sessionService;
            _virtualGolfService = virtualGolfService;
            _profileService = profileService;
            _loginService = loginService;
            _siteService = siteService;
            _supportService = supportService;
            _demoService = demoService;
            _inactivityTimerService = inactivityTimerService;
            _debugService = debugService;
            _debugSettingsService = debugSettingsService;
            _languageService = languageService;
            _logger = logger;
            _isUserSignedInUseCase = isUserSignedInUseCase;
            _pinServerService = pinServerService;
            _isAndroidKioskUseCase = isAndroidKioskUseCase;
            _isKioskUseCase = isKioskUseCase;
            _showsVGUseCase = showsVGUseCase;
            _qrCodeProvider = qrCodeProvider;
            _appConfigurationRepository = appConfigurationRepository;
            _isBullsEyeChampionshipExpiredUseCase = isBullsEyeChampionshipExpiredUseCase;
            _heartBeatService = heartBeatService;
            _isTabletUseCase = isTabletUseCase;
            _isAndroidUseCase = isAndroidUseCase;
            // The championship command is built with a final false flag for the debouncer, unlike
            // the other commands, and it cannot run while demo mode is enabled.
            StartChampionshipCommand =
                _commandDebouncer.CreateAsyncCommand(DoStartChampionshipCommand, () => !DemoModeEnabled, false);
            // Each of these commands wraps a method that returns the navigation Task. None of them
            // has a can-execute condition, so they stay enabled in demo mode.
            StartPracticeCommand = _commandDebouncer.CreateAsyncCommand(DoStartPracticeCommand);
            StartFindMyDistanceCommand = _commandDebouncer.CreateAsyncCommand(DoStartFindMyDistanceCommand);
            StartOnCoursePracticeCommand = _commandDebouncer.CreateAsyncCommand(DoStartOnCoursePracticeCommand);
            StartCTPCommand = _commandDebouncer.CreateAsyncCommand(DoStartCTPCommand);
            // The generic commands receive the tile's CommandParameter as their IGameTemplate
            // argument. The row builders set that parameter to the template the tile was built
            // from.
            StartCoursesCommand = _commandDebouncer.CreateAsyncCommand<IGameTemplate>(DoStartCoursesCommand);
            StartDemoCommand = _commandDebouncer.CreateAsyncCommand(DoStartDemoCommand, () => !DemoModeEnabled);
            StartGameCommand = _commandDebouncer.CreateAsyncCommand<IGameTemplate>(DoStartGameCommand);
            ChangeBayCommand = _commandDebouncer.CreateAsyncCommand(ChangeBay);
            // Support email and debug toggle are synchronous actions, so they use CreateCommand
            // rather than CreateAsyncCommand.
            SendSupportEmailCommand = _commandDebouncer.CreateCommand(SendSupportEmail);
            ToggleDebugCommand = _commandDebouncer.CreateCommand(OnDebugToggled);
            SignInCommand = _commandDebouncer.CreateAsyncCommand(DoSignIn);
            // Closes this view model through the inherited navigation service.
            CloseCommand = _commandDebouncer.CreateAsyncCommand(() => NavigationService.Close(this));
            // Restarting quick login is allowed only while connected; the IsConnected setter calls
            // RaiseCanExecuteChanged for this command.
            RestartQuickLoginCommand = _commandDebouncer.CreateAsyncCommand(DoRestartQuickLoginCommand, () => IsConnected, true);
            // Unlike the other commands, sign-out is built directly as an MvxCommand and not
            // through the debouncer.
            SignOutCommand = new MvxCommand(() =>
            {
                // The confirmation runs on a background task so the command returns at once.
                Task.Run(async () =>
                {
                    // The title is passed as an empty string. Only a Confirm result ends the
                    // session, and Cancel or any other result leaves everything unchanged.
                    if (await _userInteraction.ConfirmAsync(string.Empty, Strings.EndSessionPromptMessage,
                        Strings.Confirm, Strings.Cancel) == UserInteractionResultType.Confirm)
                    {
                        // Passing true makes EndThisActivity log the user out before it ends the
                        // session and pops back to the root view.
                        await EndThisActivity(true);
                    }
                });
            });

            // On an Android kiosk every new home screen starts signed out. The automatic logout is
            // marked as not manual.
            if (_isAndroidKioskUseCase.Run())
            {
                // Resolved from the IoC container only on Android kiosks. On every other device
                // KioskSettingsViewModel stays null, which is why ViewAppearing uses the
                // null-conditional call on it.
                KioskSettingsViewModel = Mvx.IoCProvider.IoCConstruct<KioskSettingsViewModel>();

                _loginService?.Logout(publish: false);
            }

            // The card visibility is decided only here. Later code only sets it to false, so
            // nothing in this class shows the card again once it has been hidden.
            IsChampionshipCardVisible = appConfigurationRepository.IsBullseyeChampionshipAvailable();
            _championshipExpirationDate = appConfigurationRepository.BullseyeChampionshipExpirationDate();

            // The handler is detached only inside OnHeartBeatChanged: when no championship is
            // configured, or after the expiry check has run. Dispose does not detach it.
            _heartBeatService.HeartBeat += OnHeartBeatChanged;
            // The same upper-cased title is set again in OnLanguageDidChanged, so it follows
            // language changes.
            ViewTitle = (Strings.PlayOn + " " + Strings.Range).ToUpper();
            // Subscribing last means event handlers that touch Rows, HomeItems or the commands
            // find the commands already assigned. Rows and HomeItems stay null until the first
            // SetRows call.
            SetupEvents();
        }

        /// <summary>
        /// Async void event handler: every exception must be caught here, otherwise it would escape
        /// to the synchronization context and could crash the app.
        /// </summary>
        private async void OnHeartBeatChanged(object sender, HeartBeatEventArgs e)
        {
            try
            {
                if (!_appConfigurationRepository.IsBullseyeChampionshipAvailable())
                {
                    // Unsubscribes on the first beat when no championship is configured; a
                    // championship that becomes available later is not picked up by the heartbeat.
                    _heartBeatService.HeartBeat -= OnHeartBeatChanged;
                    return;
                }

                // ToUniversalTime leaves a Utc value unchanged and treats Local or Unspecified
                // values as local time, so stored local dates are compared correctly against
                // DateTime.UtcNow.
                var expirationDateUtc = _appConfigurationRepository.BullseyeChampionshipExpirationDate().ToUniversalTime();

                // Once the stored expiration time has passed, the configuration is fetched again
                // before the card is hidden, so an extended championship keeps its card. The
                // handler then unsubscribes, so this check runs at most once per view model.
                if (DateTime.UtcNow >= expirationDateUtc)
                {
                    // Because of ConfigureAwait(false), the code after this await can continue on
                    // a thread-pool thread, so CheckBullsEyeChampionshipValidity and its row
                    // rebuild may run off the main thread here.
                    await _appConfigurationRepository.GetBullseyeChampionshipConfiguration().ConfigureAwait(false);
                    CheckBullsEyeChampionshipValidity();
                    _heartBeatService.HeartBeat -= OnHeartBeatChanged;
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged. The handler stays subscribed, so the next beat tries
                // again.
                _logger?.LogWarning(exception, "Heartbeat failed getting BEC config");
            }
        }

        /// <summary>
        /// Read from settings on every access, so a kiosk-mode change only reaches the tiles at the
        /// next SetRows.
        /// </summary>
        public bool IsKioskMode => _settingsService.KioskMode;

        /// <summary>
        /// The private setter raises no change notification. The view sees a change only through
        /// the Rows and HomeItems rebuild in SetRows.
        /// </summary>
        public bool IsChampionshipCardVisible { get; private set; }

        /// <summary>
        /// Clears the shown codes first, so no stale PIN or QR code stays visible while the server
        /// restarts.
        /// </summary>
        private Task DoRestartQuickLoginCommand()
        {
            QuickLoginPinCode = string.Empty;
            QuickLoginQrCode = string.Empty;

            // Returns the restart Task to the command. New codes arrive later through
            // PinChangedEvent, which OnPinChanged handles.
            return _pinServerService.Restart();
        }

        /// <summary>
        /// Does nothing while the expired use case returns false. Otherwise it hides the card,
        /// rebuilds both layouts without the championship entry, and signals false to subscribers.
        /// It is called from ViewAppearing, from the heartbeat, and when a championship start
        /// fails.
        /// </summary>
        public void CheckBullsEyeChampionshipValidity()
        {
            if (!_isBullsEyeChampionshipExpiredUseCase.Run())
            {
                return;
            }

            // Must be set before SetRows, because the tablet, phone and HomeItems builders all
            // read this flag to decide whether to insert the championship entry.
            IsChampionshipCardVisible = false;
            SetRows();
            IsChampionshipAvailableState.OnNext(false);
        }

        /// <summary>
        /// The composite is disposed when the view is destroyed, not when the view model is
        /// disposed; a disposed CompositeDisposable disposes anything added to it later at once.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            _compositeDisposable.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Only the virtual golf start token is released here, and only for disposing == true. Base
        /// disposal then runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _vgStartEventSubscriptionToken?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Evaluated on every access. GetTabletRows and GetHomeItems each read it twice, so the use
        /// case runs again for each read.
        /// </summary>
        private bool ShouldShowVG => _showsVGUseCase.Run();

        public bool IsTablet => _isTabletUseCase.Run();

        public override void ViewAppearing()
        {
            // The base call runs first. The bay name, login state and profile picture are then
            // refreshed on every appearance before the first-time work below.
            base.ViewAppearing();

            // Refreshes the bay from the navigation flow service so that a bay chosen on another
            // screen is shown on return.
            UpdateBayName();
            OnLoginChanging();
            UpdateProfilePicturePath();

            // Rows are built and the PIN login started only on the first appearance. Later visits
            // only refresh the bay, login state and championship card.
            if (!_viewHasAppeared)
            {
                SetRows();
                if (_isAndroidKioskUseCase.Run())
                {
                    _logger.LogInformation("ViewAppearing Start Pin Login...");
                    Task.Run(StartPinLogin);
                }
            }

            // Runs on every appearance, so a championship that expired while the app was on
            // another screen is hidden on return.
            CheckBullsEyeChampionshipValidity();
            _viewHasAppeared = true;
            // A sales demo that is still running is ended and then started again each time the
            // view appears, so every visit begins a fresh demo.
            if (_demoService.Enabled && _demoService.IsSalesDemo)
            {
                _demoService.EndDemoMode();
            }

            if (_demoService.IsSalesDemo)
            {
                _demoService.StartDemoMode();
            }

            // The kiosk settings bay name is refreshed only outside demo mode. On non-kiosk
            // devices KioskSettingsViewModel is null and the call is skipped.
            if (!_demoService.Enabled)
            {
                KioskSettingsViewModel?.UpdateBayName();
            }

            // The inactivity timer is enabled on every appearance. This class never disables it.
            _inactivityTimerService.EnableTimer();

            // NewAppPromptShouldShow marks the prompt as shown every time it runs, so it is called
            // only once per appearance.
            if (NewAppPromptShouldShow())
            {
                Task.Run(async () =>
                {
                    // Runs on a background task, so the appearance does not wait for the prompt.
                    // CanNavigate is checked first, and the prompt is skipped when navigation to
                    // it is refused.
                    if (await _navigationService.CanNavigate<NewAppPromptViewModel>())
                    {
                        await _navigationService.Navigate<NewAppPromptViewModel>();
                    }
                });
            }
        }

        private bool NewAppPromptShouldShow()
        {
            try
            {
                return _isTabletUseCase.Run() && !_hasShownNewAppPrompt;
            }
            finally
            {
                // The finally block marks the prompt as shown on every call, so the first
                // ViewAppearing on a tablet decides it; later appearances always return false,
                // even if the first navigation could not happen.
                _hasShownNewAppPrompt = true;
            }
        }

        /// <summary>
        /// Written by OnLoginChanging and EndThisActivity. The SetProperty setter notifies the view
        /// only when the value changes.
        /// </summary>
        public bool ShowSignOutButton
        {
            get => _showSignOutButton;
            private set => SetProperty(ref _showSignOutButton, value);
        }

        public bool IsBaySelected
        {
            get => _isBaySelected;
            private set => SetProperty(ref _isBaySelected, value);
        }

        public string SelectedBayName
        {
            get => _selectedBayName;
            // Bay names pass through FixBayName before storage, so the stored value may differ
            // from the one assigned.
            private set => SetProperty(ref _selectedBayName, StringFormatHelper.FixBayName(value));
        }

        /// <summary>
        /// Unlike the SetProperty setters, this one raises PropertyChanged on every assignment,
        /// even when the path is the same.
        /// </summary>
        public string ProfilePictureUrl
        {
            get => _profilePictureUrl;
            private set
            {
                _profilePictureUrl = value;
                RaisePropertyChanged(() => ProfilePictureUrl);
            }
        }

        /// <summary>
        /// ToUpper uses the current culture, so the casing follows the active language settings.
        /// </summary>
        public string QuickLoginTitleText => Strings.QuickLoginTitle.ToUpper();

        public string QuickLoginSubTitleText => Strings.QuickLoginSubtitle.ToUpper();

        public string QuickLoginPinCode
        {
            get => _quickLoginPinCode;
            set
            {
                // The overlay description embeds the PIN code, so it is refreshed only when the
                // PIN really changes.
                if (SetProperty(ref _quickLoginPinCode, value))
                {
                    RaisePropertyChanged(() => QuickLoginOverlayDescriptionText);
                }
            }
        }

        public string QuickLoginQrCode
        {
            get => _quickLoginQrCode;
            set => SetProperty(ref _quickLoginQrCode, value);
        }

        /// <summary>
        /// Raises a notification on every assignment. StartPinLogin and StopPinLogin set it from
        /// background tasks.
        /// </summary>
        public bool QuickLoginVisible
        {
            get => _quickLoginVisible;
            set
            {
                _quickLoginVisible = value;
                RaisePropertyChanged(() => QuickLoginVisible);
            }
        }

        public bool IsConnected
        {
            get => _isConnected;
            // MvvmCross runs the after-action only when SetProperty reports a change, so the
            // restart command re-queries its can-execute condition only when connectivity really
            // flips.
            private set => SetProperty(ref _isConnected, value, () =>
            {
                RestartQuickLoginCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Set from profile data by UpdatePlayerName, and copied into each welcome card.
        /// </summary>
        public string PlayerName
        {
            get => _playerName;
            private set => SetProperty(ref _playerName, value);
        }

        public string WelcomePlayerText => Strings.WelcomePlayerText;

        /// <summary>
        /// Derived on each read from the current language's IETF tag through the LanguageCode
        /// extension. It is refreshed only on kiosks after a language change.
        /// </summary>
        public string SettingsChipIcon => _languageService.Current.IetfLanguageTag.LanguageCode();

        public string SignOutButtonText => Strings.SignOutButtonText;
        public string SignInButtonText => Strings.LoginDashboard_SignIn.ToUpper();

        public string SettingsChipText => Strings.SettingsText;

        /// <summary>
        /// This identifier and TableTestIdentifier are fixed strings for test automation and never
        /// change with language.
        /// </summary>
        public string KioskSignOutButtonTextIdentifier { get; } = "HomeViewTab_KioskSignOutButtonTextID";

        public MvxAsyncCommand StartChampionshipCommand { get; }

        public string TableTestIdentifier => "HomeView_TableId";

        /// <summary>
        /// The date is formatted as "MMMM dd" and upper-cased, for example 5 March gives "MARCH
        /// 05".
        /// </summary>
        public string BullseyeChampionshipTitle => Strings.BullseyeChampionship_HomeCard_Title.TranslateFormat("date",
            _championshipExpirationDate.ToString("MMMM dd").ToUpper());

        public string BullseyeChampionshipDescription => Strings.BullseyeChampionship_HomeCard_Description;

        public string PracticeText => Strings.PracticeTabViewTitle;

        public string PracticeDescription => Strings.HomePracticeDescription;

        public string GamesText => Strings.GamesTabTitle;

        public string GamesDescription => Strings.HomeGameDescription;

        /// <summary>
        /// Passes the count 2 to the translation, as the courses tiles do. The single on-course
        /// tile passes 1.
        /// </summary>
        public string CoursesText => Strings.Course.TranslateFormat(2);

        public string CoursesDescription => Strings.HomeCoursesDescription;

        public string BullsEyeDescription => Strings.HomeGameBullsEyeDescription;
        public string HitItDescription => Strings.HomeGameHitItDescription;
        public string CtfDescription => Strings.HomeGameCtfDescription;

        public string OnCourseText => Strings.HomePracticeOnCourseTitle;

        public string OnCourseDescription => Strings.HomePracticeOnCourseDescription;

        public string ClosestToPinText => Strings.VirtualGolfClosestToPinName;

        public string ClosestToPinDescription => Strings.VirtualGolfCTPDescription;

        public string RangeText => Strings.HomePracticeRangeTitle;

        public string RangeDescription => Strings.HomePracticeRangeDescription;

        public string EarlyAccessText => Strings.EarlyAccess;

        public string QuickLoginOverlayTitleText => Strings.QuickLoginOverlay_Title;
        public string QuickLoginOverlaySubTitleText => Strings.QuickLoginOverlay_SubTitle;

        /// <summary>
        /// Rebuilt on each read from the current PIN. The QuickLoginPinCode setter raises its
        /// notification when the PIN changes.
        /// </summary>
        public string QuickLoginOverlayDescriptionText =>
            Strings.QuickLoginOverlay_Description.TranslateFormat("pinCode", QuickLoginPinCode);

        public string QuickLoginOverlayButtonText => Strings.QuickLoginOverlay_Button;
        public string QuickLoginOverlayNoConnectionText => Strings.QuickLoginOverlay_NoConnectionText;

        /// <summary>
        /// The championship start in DoStartChampionshipCommand and OnOidcLoginViewDismissedEvent
        /// drive this overlay.
        /// </summary>
        public bool QuickLoginOverlayVisible
        {
            get => _quickLoginOverlayVisible;
            set
            {
                // The SetProperty result is ignored, so the flag reset below runs even when the
                // overlay was already hidden.
                SetProperty(ref _quickLoginOverlayVisible, value);
                // Hiding the overlay by any route cancels a pending championship start, so a later
                // unrelated login does not start the championship.
                if (!value)
                {
                    _isQuickLoginForChampionship = false;
                }
            }
        }

        /// <summary>
        /// Inverse of the signed-in check, evaluated on each read. OnLoginChanging raises its
        /// change notification only outside demo mode.
        /// </summary>
        public bool ComingSoon => !_isUserSignedInUseCase.Run();

        #region Rows

        /// <summary>
        /// The public setter raises no notification. SetRows assigns it and then raises
        /// PropertyChanged for Rows itself.
        /// </summary>
        public List<HomeCard.RowViewModel> Rows { get; set; }

        /// <summary>
        /// Builds four rows: practice, courses, games and demo. The courses row stays empty when
        /// ShouldShowVG is false. With the championship card visible its row is inserted at index
        /// 1, giving five rows.
        /// </summary>
        public List<HomeCard.RowViewModel> GetTabletRows()
        {
            var gameItems = new List<HomeCard.ItemViewModel>();

            if (ShouldShowVG)
            {
                // Uses the last template as the closest-to-pin tile on tablets, while the
                // phone/kiosk list uses the first template. Both rely on the order of
                // GameTemplates.
                var closestToPinTemplate = _gameService.GameTemplates.Last();

                // This tile carries the template as CommandParameter, but DoStartCTPCommand takes
                // no parameter and looks the closest-to-pin template up by type id instead.
                gameItems.Add(new HomeCard.ItemViewModel
                {
                    ItemType = ItemType.Game,
                    Size = ItemSize.Landscape,
                    BackgroundImagePath = closestToPinTemplate.GameImageResourceName + "_tablet",
                    ClickCommand = StartCTPCommand,
                    CommandParameter = closestToPinTemplate,
                    TestIdentifier = "HomeView_Game_" +
                                     ActivityTypeId.TypeFromTemplate(closestToPinTemplate),
                });
            }

            // Only Available templates get tiles. For example, with three templates of which two
            // are Available and ShouldShowVG true, the games row holds three tiles: the
            // closest-to-pin tile plus those two.
            foreach (var template in _gameService.GameTemplates.Where(gt => gt.Available))
            {
                var imageItem = new HomeCard.ItemViewModel
                {
                    ItemType = ItemType.Game,
                    Size = ItemSize.Landscape,
                    BackgroundImagePath = template.GameImageResourceName + "_tablet",
                    ClickCommand = StartGameCommand,
                    CommandParameter = template,
                    TestIdentifier = "HomeView_Game_" +
                                     ActivityTypeId.TypeFromTemplate(template),
                };

                gameItems.Add(imageItem);
            }

            // The two row lists are filled below according to ShouldShowVG and IsKioskMode.
            var rowOneItems = new List<HomeCard.ItemViewModel>();
            var rowTwoItems = new List<HomeCard.ItemViewModel>();

            if (ShouldShowVG)
            {
                // Outside kiosk mode the first row gets practice and find-my-distance tiles. In
                // kiosk mode it gets one Huge practice tile and no find-my-distance tile. The
                // second row is filled only when ShouldShowVG is true.
                if (!IsKioskMode)
                {
                    rowOneItems.AddRange(new HomeCard.ItemViewModel[]
                    {
                        new HomeCard.ItemViewModel
                        {
                            ItemType = ItemType.OnBoarding,
                            Alignment = TitleAlignment.BottomLeft,
                            Style = TitleStyle.SmallBig,
                            TopTitle = Strings.PracticeOn,
                            BottomTitle = Strings.Range,
                            BackgroundImagePath = GetRangeImage(),
                            FallbackBackgroundImagePath = GetDefaultRangeImage(),
                            ClickCommand = StartPracticeCommand,
                        },
                        new HomeCard.ItemViewModel
                        {
                            ItemType = ItemType.OnBoarding,
                            Alignment = TitleAlignment.BottomLeft,
                            Style = TitleStyle.SmallBig,
                            TopTitle = Strings.FindMyDistanceImageTopTitle,
                            BottomTitle = Strings.FindMyDistanceImageBottomTitle,
                            BackgroundImagePath = "image_home_card_practice_find_my_distance",
                            ClickCommand = StartFindMyDistanceCommand,
                        }
                    });
                }
                else
                {
                    // Kiosk Home with VG
                    rowOneItems.Add(new HomeCard.ItemViewModel
                    {
                        ItemType = ItemType.Huge,
                        Alignment = TitleAlignment.BottomLeft,
                        Style = TitleStyle.SmallBig,
                        TopTitle = Strings.PracticeOn,
                        BottomTitle = Strings.Range,
                        BackgroundImagePath = GetRangeImage(),
                        FallbackBackgroundImagePath = GetDefaultRangeImage(),
                        ClickCommand = StartPracticeCommand,
                    });
                }

                // The courses tile takes the first VirtualGolfPlay template as its parameter.
                // First throws InvalidOperationException if no such template exists.
                rowTwoItems.AddRange(new List<HomeCard.ItemViewModel>
                {
                    new HomeCard.ItemViewModel
                    {
                        ItemType = ItemType.OnBoarding,
                        Alignment = TitleAlignment.BottomLeft,
                        Style = TitleStyle.SmallBig,
                        TopTitle = Strings.PlayOn,
                        BottomTitle = Strings.Course.TranslateFormat(1), // Virtual Golf Course
                        BackgroundImagePath = "image_home_card_practice_course",
                        ClickCommand = StartOnCoursePracticeCommand,
                    },
                    new HomeCard.ItemViewModel
                    {
                        ItemType = ItemType.OnBoarding,
                        Alignment = TitleAlignment.BottomLeft,
                        Style = TitleStyle.SmallBig,
                        TopTitle = Strings.Play,
                        BottomTitle = Strings.Course.TranslateFormat(2),
                        BackgroundImagePath = "image_home_card_play_courses",
                        ClickCommand = StartCoursesCommand,
                        CommandParameter = _gameService.GameTemplates.First(t => t is VirtualGolfPlay),
                    }
                });
            }
            else
            {
                if (!IsKioskMode)
                {
                    rowOneItems.AddRange(new HomeCard.ItemViewModel[]
                    {
                        new HomeCard.ItemViewModel
                        {
                            ItemType = ItemType.OnBoarding,
                            Alignment = TitleAlignment.BottomLeft,
                            Style = TitleStyle.SmallBig,
                            TopTitle = Strings.PracticeOn,
                            BottomTitle = Strings.Range,
                            BackgroundImagePath = GetRangeImage(),
                            FallbackBackgroundImagePath = GetDefaultRangeImage(),
                            ClickCommand = StartPracticeCommand,
                        },
                        new HomeCard.ItemViewModel
                        {
                            ItemType = ItemType.OnBoarding,
                            Alignment = TitleAlignment.BottomLeft,
                            Style = TitleStyle.SmallBig,
                            TopTitle = Strings.FindMyDistanceImageTopTitle,
                            BottomTitle = Strings.FindMyDistanceImageBottomTitle,
                            BackgroundImagePath = "image_home_card_practice_find_my_distance",
                            ClickCommand = StartFindMyDistanceCommand,
                        }
                    });
                }
                else
                {
                    // Kiosk Home without the VG no golf course available, full span
                    rowOneItems.AddRange(new List<HomeCard.ItemViewModel>
                    {
                        new HomeCard.ItemViewModel
                        {
                            ItemType = ItemType.Huge,
                            Alignment = TitleAlignment.BottomLeft,
                            Style = TitleStyle.SmallBig,
                            TopTitle = Strings.PracticeOn,
                            BottomTitle = Strings.Range,
                            BackgroundImagePath = GetRangeImage(),
                            FallbackBackgroundImagePath = GetDefaultRangeImage(),
                            ClickCommand = StartPracticeCommand,
                        }
                    });
                }
            }

            // Disabled is copied from DemoModeEnabled when the tile is built. Later demo changes
            // reach it through OnDemoModeActivationChange.
            var appDemoGroup = new HomeCard.GroupViewModel
            {
                GroupName = Strings.TryDemoText,
                GroupItems = new List<HomeCard.ItemViewModel>
                {
                    new HomeCard.ItemViewModel
                    {
                        ItemType = ItemType.OnBoarding,
                        TopTitle = Strings.NoRangeNearby,
                        BottomTitle = Strings.TryTheDemo,
                        Style = TitleStyle.SmallBig,
                        BackgroundImagePath = "image_home_card_trydemo_tablet",
                        Size = ItemSize.Landscape,
                        ClickCommand = StartDemoCommand,
                        Disabled = DemoModeEnabled,
                        TestIdentifier = "HomeView_TryTheDemoButtonId"
                    }
                }
            };

            // The order here is the display order: practice, courses, games, demo.
            var list = new List<HomeCard.RowViewModel>
            {
                new HomeCard.RowViewModel
                {
                    Groups = new List<HomeCard.GroupViewModel>
                    {
                        new HomeCard.GroupViewModel
                        {
                            GroupItems = rowOneItems
                        }
                    }
                },
                new HomeCard.RowViewModel
                {
                    Groups = new List<HomeCard.GroupViewModel>
                    {
                        new HomeCard.GroupViewModel
                        {
                            // Only this second group sets an empty GroupName. The first group
                            // leaves GroupName unset, while the games group uses the localized
                            // games title.
                            GroupName = string.Empty,
                            GroupItems = rowTwoItems
                        }
                    }
                },
                new HomeCard.RowViewModel
                {
                    Groups = new List<HomeCard.GroupViewModel>
                    {
                        new HomeCard.GroupViewModel
                        {
                            GroupName = Strings.GamesTabTitle,
                            GroupItems = gameItems
                        }
                    }
                },
                new HomeCard.RowViewModel
                {
                    Groups = new List<HomeCard.GroupViewModel>{appDemoGroup}
                },
            };

            if (IsChampionshipCardVisible)
            {
                // Like the demo tile, the championship tile is disabled in demo mode, and
                // OnDemoModeActivationChange keeps that state current.
                var championshipItem = new HomeCard.ChampionshipModel
                {
                    ItemType = ItemType.WideAndShort,
                    Size = ItemSize.Landscape,
                    ExpirationDate = _championshipExpirationDate,
                    TopTitle = Strings.BullseyeChampionshipModel_TopTitle,
                    BottomTitle = Strings.BullseyeChampionshipModel_BottomTitle,
                    Disabled = DemoModeEnabled,
                    ClickCommand = StartChampionshipCommand,
                    TestIdentifier = "HomeView_ChampionshipButtonId"
                };

                var championshipGroup = new HomeCard.GroupViewModel
                {
                    GroupItems = new List<HomeCard.ItemViewModel> {championshipItem}
                };

                // Index 1 puts the championship row directly below the first practice row, ahead
                // of the course and game rows.
                list.Insert(1, new HomeCard.RowViewModel
                {
                    Groups = new List<HomeCard.GroupViewModel> {championshipGroup}
                });
            }

            return list;
        }

        /// <summary>
        /// The order of preference is the course splash when the course service reports one, then
        /// the cached splash file, then the bundled default. For example, outside demo mode with a
        /// course splash path P, P is stored in settings and returned. Later, when demo is
        /// deactivated, P is returned again if the file still exists; otherwise the default is
        /// returned.
        /// </summary>
        private string GetRangeImage(bool deactivatingDemo = false)
        {
            // Both lookups are null-conditional, so a missing site or course service counts as
            // having no course splash.
            var courseSplashScreenUri = _siteService?.CourseService?.CourseSplashScreenPath;

            var defaultRangeImagePath = GetDefaultRangeImage();
            // Read once here. It may be replaced by null below if the file is gone.
            var uriFromSettings = _settingsService.LastVisitedRangeSplashUri;

            // File.Exists returns false for null or empty paths, so a setting with no value also
            // ends up null without raising an error.
            try
            {
                // A cached path whose file was deleted is treated like no cache. If the existence
                // check throws, the cached value is kept as is and only logged.
                if (!File.Exists(uriFromSettings))
                    uriFromSettings = null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,"Could not determine if " + _settingsService.LastVisitedRangeSplashUri + " exists or not.");
            }

            // Empty and null count the same for both the cache and the course splash path.
            var cacheNotAvailable = string.IsNullOrEmpty(uriFromSettings);
            var courseSplashAvailable = !string.IsNullOrEmpty(courseSplashScreenUri);
            
            // When leaving demo mode, or when the connected course has no splash image, falls back
            // to the last cached splash file if it still exists on disk, otherwise to the bundled
            // default image.
            if (deactivatingDemo || !courseSplashAvailable)
            {
                return cacheNotAvailable
                    ? defaultRangeImagePath
                    : uriFromSettings;
            }

            // The course splash is cached only outside demo mode, so a demo course image never
            // replaces the last real range image. In demo mode the course image is still shown,
            // but not stored.
            if (!DemoModeEnabled && courseSplashAvailable)
            {
                _settingsService.LastVisitedRangeSplashUri = courseSplashScreenUri;
                return courseSplashScreenUri;
            }

            // Reached only in demo mode with a course splash. The path is returned but the setting
            // is left unchanged.
            return courseSplashScreenUri;
        }

        /// <summary>
        /// Picks one of three bundled resource names: tablet with virtual golf available, tablet
        /// without it, or phone.
        /// </summary>
        private string GetDefaultRangeImage()
        {
            if (_isTabletUseCase.Run())
            {
                if (_virtualGolfService.IsVirtualGolfAvailable)
                {
                    return "image_home_card_practice_range";
                }

                return "image_home_card_practice_unconnected_tablet";
            }

            return "image_home_card_practice_unconnected";
        }

        /// <summary>
        /// Tablets and phones use different row layouts; HomeItems is rebuilt every time alongside
        /// Rows, for kiosk views.
        /// </summary>
        private void SetRows()
        {
            // Only one of the two row layouts is built per call, and the choice is made again on
            // every call.
            if (_isTabletUseCase.Run())
            {
                Rows = GetTabletRows();
            }
            else
            {
                Rows = GetPhoneRows();
            }
            
            // HomeItems is built on every device. Each call therefore runs GetRangeImage in both
            // builders, and outside demo mode each run stores the course splash in settings.
            HomeItems = GetHomeItems();
            RaisePropertyChanged(() => HomeItems);

            RaisePropertyChanged(() => Rows);
        }

        /// <summary>
        /// Goes directly to the login view, without the navigation flow service used by the
        /// activity commands.
        /// </summary>
        private Task DoSignIn()
        {
            return NavigationService.Navigate<LoginViewModel>();
        }

        #region IBaseItem

        /// <summary>
        /// Common contract for HomeItems entries. OnDemoModeActivationChange finds tiles through it
        /// by ClickCommand or by type, and changes them only through Disabled.
        /// </summary>
        public interface IBaseItem : IMvxNotifyPropertyChanged
        {
            bool Disabled { get; set; }
            ItemSize Size { get; set; }
            ICommand ClickCommand { get; set; }
            object CommandParameter { get; set; }

        }

        #endregion

        #region IHeaderItem

        /// <summary>
        /// Header entries carry text only and have no image or test identifier.
        /// </summary>
        public interface IHeaderItem : IBaseItem
        {
            string Header { get; set; }
        }

        #endregion

        #region IImageTileItem

        /// <summary>
        /// The fallback path is set only on range tiles, using GetDefaultRangeImage.
        /// </summary>
        public interface IImageTileItem : IBaseItem
        {
            string BackgroundImagePath { get; set; }
            string FallbackBackgroundImagePath { get; set; }
        }

        #endregion
        
        #region ITitleTileItem

        /// <summary>
        /// Title tiles add two text lines to the image tile. UpdateRangeImage finds the range tile
        /// by its BottomTitle.
        /// </summary>
        public interface ITitleTileItem : IImageTileItem
        {
            string TopTitle { get; set; }
            string BottomTitle { get; set; }
        }

        #endregion

        #region BaseItemViewModel

        /// <summary>
        /// Only Disabled raises change notifications. Size, ClickCommand and CommandParameter are
        /// plain auto-properties and are set once in object initializers.
        /// </summary>
        public class BaseItemViewModel : MvxNotifyPropertyChanged, IBaseItem
        {
            private bool _disabled;
            public ItemSize Size { get; set; }
            public ICommand ClickCommand { get; set; }
            public object CommandParameter { get; set; }

            public bool Disabled
            {
                get => _disabled;
                set => SetProperty(ref _disabled, value);
            }

            /// <summary>
            /// Parameterless constructor, so derived tiles can be built with object initializers.
            /// </summary>
            public BaseItemViewModel()
            {
            }
        }

        #endregion

        #region TitleTileViewModel

        /// <summary>
        /// TopTitle is virtual so that BullsEyeChampionshipItemViewModel can add the date to it
        /// while keeping the stored text in this class.
        /// </summary>
        public class TitleTileViewModel : ImageTileItemViewModel, ITitleTileItem
        {
            private string _topTitle;
            private string _bottomTitle;

            public virtual string TopTitle
            {
                get => _topTitle;
                set => SetProperty(ref _topTitle, value);
            }

            public string BottomTitle
            {
                get => _bottomTitle;
                set => SetProperty(ref _bottomTitle, value);
            }
        }

        #endregion
        
        #region HeaderViewModel
        
        /// <summary>
        /// Used for the games section header and the demo section header in HomeItems.
        /// </summary>
        public class HeaderViewModel : BaseItemViewModel, IHeaderItem
        {
            private string _header;
            public string Header
            {
                get => _header;
                set => SetProperty(ref _header, value);
            }
        }

        #endregion
        
        #region ImageTileItemViewModel
        
        /// <summary>
        /// Abstract, so image tiles are always one of its subclasses. TestIdentifier is declared
        /// here, so header entries have none.
        /// </summary>
        public abstract class ImageTileItemViewModel : BaseItemViewModel, IImageTileItem
        {
            private string _backgroundImagePath;
            public string BackgroundImagePath
            {
                get => _backgroundImagePath;
                set => SetProperty(ref _backgroundImagePath, value);
            }

            private string _fallbackBackgroundImagePath;
            public string FallbackBackgroundImagePath
            {
                get => _fallbackBackgroundImagePath;
                set => SetProperty(ref _fallbackBackgroundImagePath, value);
            }

            private string _testIdentifier;
            public string TestIdentifier
            {
                get => _testIdentifier;
                set => SetProperty(ref _testIdentifier, value);
            }
        }
        #endregion

        #region GameTileViewModel

        /// <summary>
        /// Used for each game tile in the SubItemsItemViewModel nested inside HomeItems.
        /// </summary>
        public class GameTileViewModel : ImageTileItemViewModel
        {
            private string _gameName;
            public string GameName
            {
                get => _gameName;
                set => SetProperty(ref _gameName, value);
            }
        }

        #endregion

        #region BullsEyeChampionshipItemViewModel

        public class BullsEyeChampionshipItemViewModel : TitleTileViewModel
        {
            private DateTime _expirationDate;

            public DateTime ExpirationDate
            {
                get => _expirationDate;
                set
                {
                    // Assigns without an equality check, so every assignment raises the TopTitle
                    // notification.
                    _expirationDate = value;
                    // TopTitle is computed from the date, so changing the date must notify
                    // TopTitle.
                    RaisePropertyChanged(() => TopTitle);
                }
            }

            public override string TopTitle
            {
                // The stored title is shown with the expiration date as month and day, in upper
                // case; for example "EXPIRES" and 5 March give "EXPIRES MARCH 5".
                get => string.Format("{0} {1:MMMM d}", base.TopTitle, ExpirationDate).ToUpper();
                set => base.TopTitle = value;
            }
        }

        #endregion

        #region SubItemsItemViewModel

        /// <summary>
        /// Holds the game tiles as one entry of the flat HomeItems list. The top-level searches in
        /// OnDemoModeActivationChange and UpdateRangeImage do not look inside Items.
        /// </summary>
        public class SubItemsItemViewModel : BaseItemViewModel
        {
            public List<IBaseItem> Items { get; set; }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Every Style assigned in this class is SmallBig, and every Alignment assigned is
        /// BottomLeft.
        /// </summary>
        public enum TitleStyle { None, BigSmall, SmallBig, Demo };
        /// <summary>
        /// Row builders and UpdateRangeImage tell tiles apart by these values. UpdateRangeImage
        /// accepts Title, Huge and OnBoarding when looking for the range tile.
        /// </summary>
        public enum ItemType { Title, Game, NoTitle, OnBoarding, Huge, WideAndShort}
        /// <summary>
        /// LandscapeTall is the first member, so an item with no Size set has this value by
        /// default.
        /// </summary>
        public enum ItemSize { LandscapeTall, Landscape, Game, FullSpan, HalfSpan, ThirdSpan }
        public enum TitleAlignment { BottomLeft, Center };

        #endregion

        /// <summary>
        /// The private setter raises no notification. SetRows raises it after each rebuild.
        /// </summary>
        public List<IBaseItem> HomeItems { get; private set; }

        /// <summary>
        /// Builds the flat list. For example, with ShouldShowVG true and the championship visible
        /// the list holds eight entries: practice, championship, on-course, courses, games header,
        /// games group, demo header and try-demo. Without virtual golf there are seven, with
        /// find-my-distance in place of the two course tiles.
        /// </summary>
        private List<IBaseItem> GetHomeItems()
        {
            var items = new List<IBaseItem>();
            if (ShouldShowVG)
            {
                items.AddRange(new List<IBaseItem>
                {
                    new TitleTileViewModel
                    {
                        Size                     = ItemSize.ThirdSpan,
                        TopTitle                 = Strings.PracticeOn,
                        BottomTitle              = Strings.Range,
                        BackgroundImagePath      = GetRangeImage(),
                        FallbackBackgroundImagePath = GetDefaultRangeImage(),
                        ClickCommand             = StartPracticeCommand,
                        TestIdentifier           = "HomeView_PracticeButtonId"
                    },
                    new TitleTileViewModel
                    {
                        Size                = ItemSize.ThirdSpan,
                        TopTitle            = Strings.PlayOn,
                        BottomTitle         = Strings.Course.TranslateFormat(1),
                        BackgroundImagePath = "image_home_card_practice_course",
                        ClickCommand        = StartOnCoursePracticeCommand
                    },
                    new TitleTileViewModel
                    {
                        Size         = ItemSize.ThirdSpan,
                        TopTitle     = Strings.Play,
                        BottomTitle  = Strings.Course.TranslateFormat(2),
                        BackgroundImagePath = "image_home_card_play_courses",
                        ClickCommand        = StartCoursesCommand,
                        CommandParameter    = _gameService.GameTemplates.First(t => t is VirtualGolfPlay),
                    },
                });
            }
            else
            {
                items.AddRange(new List<IBaseItem>
                {
                    new TitleTileViewModel
                    {
                        Size                = ItemSize.FullSpan,
                        TopTitle            = Strings.PracticeOn,
                        BottomTitle         = Strings.Range,
                        BackgroundImagePath = GetRangeImage(),
                        FallbackBackgroundImagePath = GetDefaultRangeImage(),
                        ClickCommand        = StartPracticeCommand,
                        TestIdentifier      = "HomeView_PracticeButtonId"
                    },
                    new TitleTileViewModel
                    {
                        Size                = ItemSize.FullSpan,
                        TopTitle            = Strings.FindMyDistanceImageTopTitle,
                        BottomTitle         = Strings.FindMyDistanceImageBottomTitle,
                        BackgroundImagePath = "image_home_card_practice_find_my_distance",
                        ClickCommand        = StartFindMyDistanceCommand,
                        TestIdentifier      = "FindMyDistanceButton"
                    }
                });
            }

            // The games header is added before the championship insert, so that insert only moves
            // entries that come after index 0.
            items.Add(new HeaderViewModel
            {
                Size   = ItemSize.FullSpan,
                Header = Strings.GamesTabTitle
            });

            // The championship tile sets no Size, so it keeps default(ItemSize), which is
            // LandscapeTall.
            if (IsChampionshipCardVisible)
            {
                // position 0 is title "Practice"
                items.Insert(1,new BullsEyeChampionshipItemViewModel
                {
                    TopTitle = Strings.BullseyeChampionship_Competition_Expires,
                    ClickCommand = StartChampionshipCommand,
                    ExpirationDate = _championshipExpirationDate,
                    Disabled = DemoModeEnabled
                });
            }

            // The game tiles are collected separately and added to HomeItems as a single nested
            // entry.
            var gameItems = new List<IBaseItem>();

            if (ShouldShowVG)
            {
                // The first template is used as the extra game tile when virtual golf is shown;
                // this relies on the order of GameTemplates, like the Skip-based template
                // properties below.
                var onCourseGeneralTemplate = _gameService.GameTemplates.First();

                gameItems.Add(new GameTileViewModel
                {
                    Size = ItemSize.Game,
                    BackgroundImagePath = onCourseGeneralTemplate.GameImageResourceName ?? "",
                    ClickCommand = StartGameCommand,
                    CommandParameter = onCourseGeneralTemplate,
                    TestIdentifier = "HomeView_Game_" +
                                     ActivityTypeId.TypeFromTemplate(onCourseGeneralTemplate),
                });
            }

            // Same Available filter as the row builders, so the tiles follow the template flags at
            // the time of the call.
            foreach (var template in _gameService.GameTemplates.Where(gt => gt.Available))
            {
                var imageItem = new GameTileViewModel
                {
                    Size = ItemSize.Game,
                    BackgroundImagePath = template.GameImageResourceName ?? "",
                    ClickCommand = StartGameCommand,
                    CommandParameter = template,
                    TestIdentifier = "HomeView_Game_" +
                                     ActivityTypeId.TypeFromTemplate(template),
                };
                gameItems.Add(imageItem);
            }

            // Wrapping the tiles in one entry keeps them together in the flat list, right after
            // the games header.
            var gameItemsList = new SubItemsItemViewModel
            {
                Items = gameItems
            };
            items.Add(gameItemsList);

            // The demo header and the try-demo tile both use HalfSpan and are appended last.
            var appDemoTitleTileItem = new HeaderViewModel
            {
                Size = ItemSize.HalfSpan,
                Header = Strings.AppDemo
            };

            var tryDemoItem = new TitleTileViewModel
            {
                Size = ItemSize.HalfSpan,
                TopTitle = Strings.NoRangeNearby,
                BottomTitle = Strings.TryTheDemo,
                BackgroundImagePath = "image_home_card_trydemo",
                ClickCommand = StartDemoCommand,
                Disabled = DemoModeEnabled,
                TestIdentifier = "HomeView_TryTheDemoButtonId"
            };

            items.Add(appDemoTitleTileItem);
            items.Add(tryDemoItem);

            return items;
        }

        /// <summary>
        /// Phones get four rows: practice, find-my-distance, games and demo. The virtual golf tiles
        /// are never added here, because ShouldShowVG is not checked.
        /// </summary>
        private List<HomeCard.RowViewModel> GetPhoneRows()
        {
            #region Games row

            // Only Available templates get tiles, with the same image, command and identifier
            // pattern as HomeItems.
            var gameItems = new List<HomeCard.ItemViewModel>();

            foreach (var template in _gameService.GameTemplates.Where(gt => gt.Available))
            {
                var item = new HomeCard.ItemViewModel
                {
                    ItemType = ItemType.Game,
                    Size = ItemSize.Game,
                    BackgroundImagePath = template.GameImageResourceName ?? "",
                    ClickCommand = StartGameCommand,
                    CommandParameter = template,
                    TestIdentifier = "HomeView_Game_" +
                                     ActivityTypeId.TypeFromTemplate(template),
                };
                gameItems.Add(item);
            }

            #endregion

            #region Practice row

            // The first row holds only the range tile. UpdateRangeImage depends on that, because
            // it searches only the first group of the first row.
            var firstRow = new HomeCard.RowViewModel
            {
                Groups = new List<HomeCard.GroupViewModel>
                {
                    new HomeCard.GroupViewModel
                    {
                        GroupItems = new List<HomeCard.ItemViewModel>()
                        {
                            new HomeCard.ItemViewModel
                            {
                                ItemType = ItemType.Title,
                                Alignment = TitleAlignment.BottomLeft,
                                Style = TitleStyle.SmallBig,
                                Size = ItemSize.LandscapeTall,
                                TopTitle = Strings.PracticeOn,
                                BottomTitle = Strings.Range,
                                BackgroundImagePath = GetRangeImage(),
                                FallbackBackgroundImagePath = GetDefaultRangeImage(),
                                ClickCommand = StartPracticeCommand,
                                TestIdentifier = "HomeView_PracticeButtonId"

                            }
                        }
                    }
                }
            };

            #endregion

            #region FindMyDistance row
            // The find-my-distance tile has its own row, after practice.
            var secondRow = new HomeCard.RowViewModel
            {
                Groups = new List<HomeCard.GroupViewModel>
                {
                    new HomeCard.GroupViewModel
                    {
                        GroupItems = new List<HomeCard.ItemViewModel>()
                        {
                            new HomeCard.ItemViewModel
                            {
                                ItemType = ItemType.Title,
                                Alignment = TitleAlignment.BottomLeft,
                                Style = TitleStyle.SmallBig,
                                Size = ItemSize.LandscapeTall,
                                TopTitle = Strings.FindMyDistanceImageTopTitle,
                                BottomTitle = Strings.FindMyDistanceImageBottomTitle,
                                BackgroundImagePath = "image_home_card_practice_find_my_distance",
                                ClickCommand = StartFindMyDistanceCommand,
                                TestIdentifier = "FindMyDistanceButton"

                            }
                        }
                    }
                }
            };

            #endregion

            #region Demo row

            // Unlike the tablet layout, the demo section name is set on the row and not on the
            // group.
            var appDemoRow = new HomeCard.RowViewModel
            {
                RowName = Strings.AppDemo,
                Groups = new List<HomeCard.GroupViewModel>()
                {
                    new HomeCard.GroupViewModel
                    {
                        GroupItems = new List<HomeCard.ItemViewModel>
                        {
                            new HomeCard.ItemViewModel
                            {
                                ItemType = ItemType.Title,
                                TopTitle = Strings.NoRangeNearby,
                                BottomTitle = Strings.TryTheDemo,
                                Style = TitleStyle.SmallBig,
                                BackgroundImagePath = "image_home_card_trydemo",
                                Size = ItemSize.LandscapeTall,
                                ClickCommand = StartDemoCommand,
                                Disabled = DemoModeEnabled,
                                TestIdentifier = "HomeView_TryTheDemoButtonId"
                            }
                        }
                    }
                }
            };

            #endregion

            // Built in display order. The games row is named through RowName rather than
            // GroupName.
            var list = new List<HomeCard.RowViewModel>
            {
                firstRow,
                secondRow,
                new HomeCard.RowViewModel
                {
                    RowName = Strings.GamesTabTitle,
                    Groups = new List<HomeCard.GroupViewModel>
                    {
                        new HomeCard.GroupViewModel
                        {
                            GroupItems = gameItems
                        }
                    }
                },
                appDemoRow
            };

            // When visible, the championship row takes index 1, which shifts find-my-distance,
            // games and demo down by one.
            if (IsChampionshipCardVisible)
            {
                var championshipRow = new HomeCard.RowViewModel
                {
                    Groups = new List<HomeCard.GroupViewModel>
                    {
                        new HomeCard.GroupViewModel
                        {
                            GroupItems = new List<HomeCard.ItemViewModel>
                            {
                                new HomeCard.ChampionshipModel
                                {
                                    // Phones use a Header and a bundled background image for this
                                    // card, while tablets set TopTitle and BottomTitle.
                                    Size = ItemSize.LandscapeTall,

                                    ExpirationDate = _championshipExpirationDate,
                                    Header = Strings.BullseyeChampionship_Competition_Expires,
                                    BackgroundImagePath = $"res:image_championship_bullseye", // must be with res! 
                                    Disabled = DemoModeEnabled,
                                    ClickCommand = StartChampionshipCommand,
                                    TestIdentifier = "HomeView_ChampionshipButtonId"

                                }
                            }
                        }
                    }
                };


                // Inserted after the practice row and before the find-my-distance row.
                list.Insert(1, championshipRow);
            }

            return list;
        }

        #endregion

        #region Commands

        /// <summary>
        /// All async commands are assigned once in the constructor, and the get-only properties
        /// make that binding fixed.
        /// </summary>
        public MvxAsyncCommand StartPracticeCommand { get; }

        public MvxAsyncCommand StartCTPCommand { get; }
        public MvxAsyncCommand StartFindMyDistanceCommand { get; }

        public MvxAsyncCommand StartOnCoursePracticeCommand { get; }

        public MvxAsyncCommand StartDemoCommand { get; }

        public MvxAsyncCommand ChangeBayCommand { get; }

        public MvxAsyncCommand SignInCommand { get; }
        public MvxAsyncCommand CloseCommand { get; }

        public MvxAsyncCommand<IGameTemplate> StartCoursesCommand { get; }

        public MvxAsyncCommand<IGameTemplate> StartGameCommand { get; }

        /// <summary>
        /// The public setter lets other code replace the sign-out command after construction.
        /// </summary>
        public IMvxCommand SignOutCommand { get; set; }

        public IMvxCommand SendSupportEmailCommand { get; set; }

        public IMvxCommand ToggleDebugCommand { get; }

        public IMvxCommand RestartQuickLoginCommand { get; }

        public MvxCommand KioskInactivePopupCommand { get; }

        #endregion

        #region Game's template properties

        /// <summary>
        /// These three properties depend on the fixed order of GameTemplates: Bulls Eye first, Hit
        /// It second, CTF third. Skip(n).First() throws if fewer templates exist.
        /// </summary>
        public IGameTemplate BullsEyeTemplate => _gameService.GameTemplates.First();

        public IGameTemplate HitItTemplate => _gameService.GameTemplates.Skip(1).First();

        public IGameTemplate CtfTemplate => _gameService.GameTemplates.Skip(2).First();

        /// <summary>
        /// Returns null when no template has the virtual golf play type id.
        /// </summary>
        public IGameTemplate VirtualGolfTemplate =>
            _gameService.GameTemplates.FirstOrDefault(t => t.GameType == ActivityTypeId.TypeIdWithRevision("urn:syvatro:vg:play:"));

        /// <summary>
        /// Assigned in the constructor only on Android kiosks. Elsewhere it is null.
        /// </summary>
        public KioskSettingsViewModel KioskSettingsViewModel { get; }

        #endregion

        /// <summary>
        /// Updated only in OnLoginChanging outside demo mode. Elsewhere it can lag behind the
        /// signed-in use case.
        /// </summary>
        public bool IsUserSignedIn { get; private set; }
        /// <summary>
        /// Computed from IsUserSignedIn. OnLoginChanging raises its notification alongside it.
        /// </summary>
        public bool IsUserLoggedOut => !IsUserSignedIn;

        /// <summary>
        /// For example, with debug on this passes false, so the first branch is skipped and the
        /// second asks to disable. With debug off it passes true and debug gets enabled.
        /// </summary>
        private void OnDebugToggled()
        {
            ToggleDebug(!_debugSettingsService.IsDebugEnabled);
        }

        private void ToggleDebug(bool keepToggledOn)
        {
            // keepToggledOn is the inverse of the current debug state, so from the toggle command
            // this branch is reached only when debug is off, and debug is never already enabled
            // here.
            if (_debugSettingsService.IsDebugEnabled && keepToggledOn)
            {
                _userInteraction.Alert("Debug mode is already enabled", null, "Debug mode");
                return;
            }

            if (_debugSettingsService.IsDebugEnabled)
            {
                // Disabling asks for confirmation first. The Disable call and its follow-up alert
                // run only inside the confirm callback.
                _userInteraction.Confirm("Are you sure you want to disable debug mode?", () =>
                {
                    _debugService.Disable();
                    _userInteraction.Alert("Debug mode disabled.", null, "Debug mode");
                }, "Debug mode is already enabled", Strings.Affirmation, Strings.Negation);
                return;
            }

            // Reached only when debug was off. Enable is followed by reading the setting back.
            _debugService.Enable();

            // Enable may fail silently, so the setting is read back to tell the user whether debug
            // mode is really on.
            if (_debugSettingsService.IsDebugEnabled)
            {
                _userInteraction.Alert("You enabled debug mode!\nHave fun....", null, "Debug mode");
            }
            else
            {
                _userInteraction.Alert("Oops! Something went wrong...", null, "Debug mode");
            }
        }

        /// <summary>
        /// Delegates fully to the support service. Nothing is awaited or returned.
        /// </summary>
        private void SendSupportEmail()
        {
            _supportService.SendSupportEmail();
        }

        /// <summary>
        /// Changing the bay runs as an activity of the navigation flow service, like the game and
        /// practice starts.
        /// </summary>
        private async Task ChangeBay()
        {
            await _navigationFlowService.StartActivity(ActivityType.ChangeBay);
        }

        /// <summary>
        /// The base handler runs first, so DemoModeEnabled already holds the new state when the
        /// commands and tiles below read it.
        /// </summary>
        protected override void OnDemoModeActivationChange(bool enabled)
        {
            base.OnDemoModeActivationChange(enabled);

            // StartDemoCommand's can-execute condition is !DemoModeEnabled, so re-querying
            // disables or enables it at once.
            StartDemoCommand.RaiseCanExecuteChanged();

            StartChampionshipCommand.RaiseCanExecuteChanged();

            // Android kiosks bind to the flat HomeItems list, while other devices bind to the Rows
            // hierarchy, so the disabled state must be updated in whichever model is in use. Tiles
            // are found by their command instance or their championship type.
            if (_isAndroidKioskUseCase.Run())
            {
                // Only top-level HomeItems entries are searched. The demo tile is top-level, while
                // game tiles sit inside the nested entry.
                var demoItem = HomeItems?
                    .FirstOrDefault(hi => hi.ClickCommand == StartDemoCommand);
                if (demoItem != null)
                {
                    demoItem.Disabled = DemoModeEnabled;
                }

                // The championship tile exists only while the card is visible. When it is absent
                // the lookup yields null and nothing changes.
                var championshipItem = HomeItems?
                    .FirstOrDefault(hi => hi is BullsEyeChampionshipItemViewModel);
                if (championshipItem != null)
                {
                    championshipItem.Disabled = DemoModeEnabled;
                }
            }
            else
            {
                // Flattens rows and groups to search every tile. If Rows was never built, the
                // null-conditional chain yields null.
                var demoItem = Rows?
                    .SelectMany(r => r.Groups)
                    .SelectMany(g => g.GroupItems)
                    .FirstOrDefault(gi => gi.ClickCommand == StartDemoCommand);
                if (demoItem != null)
                {
                    demoItem.Disabled = DemoModeEnabled;
                }

                // Matched by type, because the championship tile is the only ChampionshipModel in
                // the rows.
                var championshipItem = Rows?
                    .SelectMany(r => r.Groups)
                    .SelectMany(g => g.GroupItems)
                    .FirstOrDefault(gi => gi is HomeCard.ChampionshipModel);
                if (championshipItem != null)
                {
                    championshipItem.Disabled = DemoModeEnabled;
                }
            }

            // Deal with sales demo
            if (!enabled)
            {
                // Passing true makes GetRangeImage fall back to the cached or default image, so a
                // demo course splash does not stay on the range tile.
                UpdateRangeImage(true);
            }
        }

        /// <summary>
        /// Returns false when no championship is configured, and true while the stored expiration
        /// is in the future. Otherwise it refreshes the configuration and leaves the answer to the
        /// expired use case.
        /// </summary>
        private async Task<bool> CheckChampionshipAvailability()
        {
            if (!_appConfigurationRepository.IsBullseyeChampionshipAvailable())
            {
                return false;
            }

            // Converted to UTC so it can be compared against DateTime.UtcNow, as in
            // OnHeartBeatChanged.
            var expirationDateUtc = _appConfigurationRepository.BullseyeChampionshipExpirationDate().ToUniversalTime();

            if (DateTime.UtcNow < expirationDateUtc)
            {
                return true;
            }

            // ConfigureAwait(false) affects only the rest of this method. The awaiting caller
            // still resumes on its own captured context.
            await _appConfigurationRepository.GetBullseyeChampionshipConfiguration().ConfigureAwait(false);

            // Runs the expiry check again after the configuration refresh, because the refreshed
            // configuration may have moved the expiration date past now.
            return !_isBullsEyeChampionshipExpiredUseCase.Run(); // Do again the same validation as above :(
        }
        /// <summary>
        /// There are three outcomes: not available, which hides the card and alerts; signed in,
        /// which starts the championship at once; or not signed in, which leads to sign-in first
        /// through the kiosk overlay or the mandatory sign-in view.
        /// </summary>
        private async Task DoStartChampionshipCommand()
        {
            // CheckBullsEyeChampionshipValidity runs before the alert so the card disappears while
            // the message is shown.
            if (!await CheckChampionshipAvailability())
            {
                CheckBullsEyeChampionshipValidity();

                _userInteraction.Alert(
                    Strings.BullsEyeChampionship_NotAvailableDescription,
                    null,
                    Strings.BullsEyeChampionship_NotAvailableTitle);

                return;
            }

            // A signed-in user skips sign-in entirely.
            if (_isUserSignedInUseCase.Run())
            {
                await StartBullsEyeChampionshipActivity();
                return;
            }

            // Don't use the NavigationFlowService as for Championship because we don't need that, we only need to sign in, and then start the Championship
            if (_isAndroidKioskUseCase.Run())
            {
                // On Android kiosks sign-in goes through the PIN/QR overlay; OnProfileUpdated
                // starts the championship once the profile arrives with a signed-in user.
                QuickLoginOverlayVisible = true;
                _isQuickLoginForChampionship = true;
                return;
            }

            // On other devices the mandatory sign-in view receives the activity type and the
            // championship flag.
            var parameter = new MandatorySignInViewModelParameter
            {
                ActivityType = ActivityType.BullsEye,
                IsChampionship = true
            };

            await NavigateToMandatorySignInView(parameter);
        }

        /// <summary>
        /// A new BullsEyeChampionship object is created for every start.
        /// </summary>
        private Task StartBullsEyeChampionshipActivity()
        {
            return _navigationFlowService.StartActivity(new BullsEyeChampionship());
        }

        /// <summary>
        /// Shared by the championship and find-my-distance starts when no user is signed in.
        /// </summary>
        private Task NavigateToMandatorySignInView(MandatorySignInViewModelParameter parameter)
        {
            return NavigationService.Navigate<MandatorySignInViewModel, MandatorySignInViewModelParameter>(parameter);
        }

        /// <summary>
        /// Practice starts directly, with no sign-in or installation check.
        /// </summary>
        private Task DoStartPracticeCommand()
        {
            return _navigationFlowService.StartActivity(ActivityType.Practice);
        }

        private Task DoStartFindMyDistanceCommand()
        {
            // Find-my-distance asks for sign-in unless a user is signed in or the demo is running.
            if (!_isUserSignedInUseCase.Run() && !_demoService.Enabled)
            {
                var parameter = new MandatorySignInViewModelParameter
                {
                    ActivityType = ActivityType.FindMyDistance,
                };

                return NavigateToMandatorySignInView(parameter);
            }

            // Reached when a user is signed in or demo mode is on.
            return _navigationFlowService.StartActivity(ActivityType.FindMyDistance);
        }

        private Task DoStartCTPCommand()
        {
            // Virtual golf tiles show an alert instead of navigating when the companion app is
            // missing.
            if (!_virtualGolfService.IsVirtualGolfAppInstalled)
            {
                _userInteraction.Alert(Strings.VirtualGolfIsNotInstalledMessage, null,
                    Strings.VirtualGolfIsNotInstalledTitle);
                return Task.CompletedTask;
            }

            // FirstOrDefault can yield null when no CTP template exists; that null is passed on to
            // StartActivity.
            var closestToPinTemplate = _gameService.GameTemplates.FirstOrDefault(t =>
                t.GameType == ActivityTypeId.TypeIdWithRevision("urn:syvatro:vg:ctp:"));

            return _navigationFlowService.StartActivity(closestToPinTemplate);
        }

        /// <summary>
        /// Same installation guard as the closest-to-pin and courses commands.
        /// </summary>
        private Task DoStartOnCoursePracticeCommand()
        {
            if (!_virtualGolfService.IsVirtualGolfAppInstalled)
            {
                _userInteraction.Alert(Strings.VirtualGolfIsNotInstalledMessage, null,
                    Strings.VirtualGolfIsNotInstalledTitle);
                return Task.CompletedTask;
            }

            return _navigationFlowService.StartActivity(ActivityType.VirtualGolfPractice);
        }

        /// <summary>
        /// The demo tile's command is disabled while demo mode is on, through its can-execute
        /// condition.
        /// </summary>
        private Task DoStartDemoCommand()
        {
            return _navigationFlowService.StartDemo();
        }

        /// <summary>
        /// The template comes from the tile's CommandParameter, which the builders set to the first
        /// VirtualGolfPlay template.
        /// </summary>
        private Task DoStartCoursesCommand(IGameTemplate template)
        {
            if (!_virtualGolfService.IsVirtualGolfAppInstalled)
            {
                _userInteraction.Alert(Strings.VirtualGolfIsNotInstalledMessage, null,
                    Strings.VirtualGolfIsNotInstalledTitle);
                return Task.CompletedTask;
            }

            return _navigationFlowService.StartActivity(template);
        }

        /// <summary>
        /// Regular game tiles start their template directly, with no installation or sign-in check.
        /// </summary>
        private Task DoStartGameCommand(IGameTemplate template)
        {
            return _navigationFlowService.StartActivity(template);
        }

        /// <summary>
        /// Called only from EndThisActivity, after any logout has already happened.
        /// </summary>
        private async Task EndActivity()
        {
            // Account statistics are cleared only when no user is signed in, so a guest's stats do
            // not carry over to the next player.
            if (!_isUserSignedInUseCase.Run())
            {
                _profileService.ClearAccountStats();
            }

            // The session gets at most 10 seconds to end, so sign-out cannot hang on an
            // unresponsive session service. The token source is not disposed here.
            var endActivityTimeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            await _sessionService.EndActivity(endActivityTimeout.Token);
            // Runs only if EndActivity completes without throwing. An exception there, including
            // one from the timeout token, also skips the pop-to-root in EndThisActivity.
            _sessionService.StopListeningStrokes();
        }

        /// <summary>
        /// Called once from the constructor. Each event is subscribed on the main thread or a
        /// background thread according to whether its handler touches the UI or the PIN server.
        /// </summary>
        private void SetupEvents()
        {
            // Both a session ending and a site disconnecting clear the bay name through
            // ResetBayName.
            LonglifeEventTokens.Add(EventService
                .GetEvent<SessionEndedEvent>()
                .Subscribe(OnSessionEnded, ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService
                .GetEvent<SiteDisconnectingEvent>()
                .Subscribe(ResetBayName, ThreadOption.MainThread));
            // Profile updates run on the main thread, because OnProfileUpdated changes the
            // WelcomePlayerItems collection.
            LonglifeEventTokens.Add(EventService
                .GetEvent<ProfileUpdatedEvent>()
                .Subscribe(OnProfileUpdated, ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService
                .GetEvent<CourseInitializedEvent>()
                .Subscribe(OnCourseInitialized, ThreadOption.MainThread));
            // Login changes are handled on a background thread because they start or stop the PIN
            // server; the property setters used there raise change notifications from that thread.
            LonglifeEventTokens.Add(EventService
                .GetEvent<LoginChangingEvent>()
                .Subscribe(OnLoginChanging, ThreadOption.BackgroundThread));
            LonglifeEventTokens.Add(EventService
                .GetEvent<LanguageDidChangeEvent>()
                .Subscribe(OnLanguageDidChanged, ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService
                .GetEvent<SiteConnectedEvent>()
                .Subscribe(OnSiteConnected, ThreadOption.MainThread));
            LonglifeEventTokens.Add(EventService
                .GetEvent<AddWelcomeCardEvent>()
                .Subscribe(SetupWelcomePlayersItems , ThreadOption.MainThread));
            // PIN changes arrive on a background thread, so IsConnected and the code properties
            // raise their notifications from that thread.
            LonglifeEventTokens.Add(EventService
                .GetEvent<PinChangedEvent>()
                .Subscribe(OnPinChanged, ThreadOption.BackgroundThread));
            // The dismissal handler only clears the championship flag and hides the overlay.
            LonglifeEventTokens.Add(EventService
                .GetEvent<OidcLoginViewDismissedEvent>()
                .Subscribe(OnOidcLoginViewDismissedEvent, ThreadOption.BackgroundThread));

            // Disposes any earlier subscription before subscribing again, so only one virtual golf
            // start handler is active. This token lives outside LonglifeEventTokens and is
            // disposed in Dispose.
            _vgStartEventSubscriptionToken?.Dispose();

            _vgStartEventSubscriptionToken = EventService
                .GetEvent<VirtualGolfStartEvent>()
                .Subscribe(OnVirtualGolfStarted, ThreadOption.MainThread);
        }

        /// <summary>
        /// A virtual golf start pops the navigation stack back to the root view.
        /// </summary>
        private void OnVirtualGolfStarted()
        {
            NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }

        private void OnPinChanged(PinChangedEventArgs args)
        {
            IsConnected = args.IsConnected;

            // A null pin means no current code, so both the PIN text and the QR payload are
            // cleared instead of showing a stale code.
            if (args.Pin == null)
            {
                QuickLoginPinCode = string.Empty;
                QuickLoginQrCode = string.Empty;
                return;
            }

            QuickLoginPinCode = args.Pin.PinCode;
            // The QR payload is built from the PIN stored on the line above, so both always
            // describe the same code.
            QuickLoginQrCode = _qrCodeProvider.GetQrCodePayload(QuickLoginPinCode);
        }

        /// <summary>
        /// Hiding the overlay also runs its setter's reset of the championship flag.
        /// </summary>
        private void OnOidcLoginViewDismissedEvent()
        {
            _isQuickLoginForChampionship = false;
            QuickLoginOverlayVisible = false;
        }

        /// <summary>
        /// Only the bay name is reset when a session ends. The login state is handled through
        /// LoginChangingEvent.
        /// </summary>
        private void OnSessionEnded()
        {
            ResetBayName();
        }

        private void OnLanguageDidChanged()
        {
            // Rows are rebuilt because tile titles are copied from localized strings when the
            // tiles are created.
            SetRows();
            UpdateBayName();
            // Quick-login and closest-to-pin texts are refreshed only on kiosks, which display
            // them.
            if (_isKioskUseCase.Run())
            {
                RaisePropertyChanged(() => SettingsChipText);
                RaisePropertyChanged(() => SettingsChipIcon);
                RaisePropertyChanged(() => QuickLoginTitleText);
                RaisePropertyChanged(() => QuickLoginSubTitleText);
                // Notifies for the PIN as well, so PIN-bound text is redrawn after the language
                // change.
                RaisePropertyChanged(() => QuickLoginPinCode);
                RaisePropertyChanged(() => QuickLoginOverlayTitleText);
                RaisePropertyChanged(() => QuickLoginOverlayButtonText);
                RaisePropertyChanged(() => QuickLoginOverlayDescriptionText);
                RaisePropertyChanged(() => QuickLoginOverlaySubTitleText);
                RaisePropertyChanged(() => QuickLoginOverlayNoConnectionText);
                RaisePropertyChanged(() => ClosestToPinText);
                RaisePropertyChanged(() => ClosestToPinDescription);
            }

            // These properties are read from localized strings on each access, so raising their
            // names is enough to refresh them.
            RaisePropertyChanged(() => PracticeText);
            RaisePropertyChanged(() => PracticeDescription);
            RaisePropertyChanged(() => CoursesText);
            RaisePropertyChanged(() => CoursesDescription);
            RaisePropertyChanged(() => BullsEyeDescription);
            RaisePropertyChanged(() => HitItDescription);
            RaisePropertyChanged(() => CtfDescription);
            RaisePropertyChanged(() => OnCourseText);
            RaisePropertyChanged(() => OnCourseDescription);
            RaisePropertyChanged(() => RangeText);
            RaisePropertyChanged(() => RangeDescription);
            RaisePropertyChanged(() => EarlyAccessText);
            RaisePropertyChanged(() => GamesText);
            RaisePropertyChanged(() => GamesDescription);
            RaisePropertyChanged(() => BullseyeChampionshipTitle);
            RaisePropertyChanged(() => BullseyeChampionshipDescription);
            RaisePropertyChanged(() => SignOutButtonText);
            RaisePropertyChanged(() => SignInButtonText);
            // Same title as in the constructor, rebuilt from the new language's strings.
            ViewTitle = (Strings.PlayOn + " " + Strings.Range).ToUpper();
        }

        /// <summary>
        /// Rebuilds the layout because the range image and the default image depend on the
        /// connected site and virtual golf availability.
        /// </summary>
        private void OnSiteConnected()
        {
            SetRows();
        }

        /// <summary>
        /// Only the range tile's image is updated when a course is initialized. The rest of the
        /// layout stays as it is.
        /// </summary>
        private void OnCourseInitialized()
        {
            UpdateRangeImage();
        }

        /// <summary>
        /// Pass true when leaving demo mode so GetRangeImage skips the course splash.
        /// </summary>
        private void UpdateRangeImage(bool deactivatingDemo = false)
        {
            if (_isAndroidKioskUseCase.Run())
            {
                // Tiles are matched by their localized bottom title, so this lookup only works
                // while HomeItems was built in the current language; OnLanguageDidChanged rebuilds
                // the items first.
                var courseImageItem = HomeItems
                    ?.OfType<TitleTileViewModel>()
                    .FirstOrDefault(i => i.BottomTitle == Strings.Range);
                if (courseImageItem != null)
                {
                    courseImageItem.BackgroundImagePath = GetRangeImage(deactivatingDemo);
                    // The property name passed here is "item.BackgroundImagePath", not the plain
                    // property name, so any binding that listens for "BackgroundImagePath" relies
                    // on the setter's own notification above, which fires only when the value
                    // changes.
                    courseImageItem.RaisePropertyChanged("item.BackgroundImagePath");
                }
            }
            else
            {
                // Only the first group of the first row is searched, because both phone and tablet
                // layouts put the range tile there; the championship row is inserted at index 1,
                // after it. First() throws if Rows or its first Groups list is empty.
                var courseImageItem = Rows?
                    .First().Groups?
                    .First().GroupItems?
                    .FirstOrDefault(i => (i.ItemType == ItemType.Title || i.ItemType == ItemType.Huge || i.ItemType == ItemType.OnBoarding) && i.BottomTitle == Strings.Range);
                if (courseImageItem != null)
                {
                    courseImageItem.BackgroundImagePath = GetRangeImage(deactivatingDemo);
                    courseImageItem.RaisePropertyChanged("item.BackgroundImagePath");
                }
            }
        }

        public void UpdateBayName()
        {
            // With no selected bay the old bay name stays stored; only IsBaySelected hides it.
            var bay = _navigationFlowService
                .LastSelectedBay?.Bay;
            if (bay == null)
            {
                IsBaySelected = false;
                return;
            }

            if (bay.IsDynamic)
            {
                // Dynamic bays show a localized label instead of a bay name. The setter still
                // passes it through FixBayName.
                SelectedBayName = Strings.DynamicBayGrass;
            }
            else
            {
                SelectedBayName = bay?.Name;
            }

            IsBaySelected = true;
        }

        /// <summary>
        /// Called for SessionEndedEvent and SiteDisconnectingEvent, both subscribed on the main
        /// thread.
        /// </summary>
        private void ResetBayName()
        {
            // Android kiosks keep their bay name when a session ends or the site disconnects,
            // because the kiosk stays at the same bay.
            if (!_isAndroidKioskUseCase.Run())
            {
                IsBaySelected = false;
                SelectedBayName = string.Empty;
            }
        }

        /// <summary>
        /// Falls back to the bundled "ic_avatar" image when there is no profile as well as when the
        /// path is blank.
        /// </summary>
        private void UpdateProfilePicturePath()
        {
            var picturePath = _profileService.Profile?.PicturePath;
            // Null, empty and whitespace-only paths all fall back to the bundled avatar image.
            if (picturePath == null || string.IsNullOrWhiteSpace(picturePath))
            {
                ProfilePictureUrl = "ic_avatar";
                return;
            }

            ProfilePictureUrl = picturePath;
        }

        private void UpdatePlayerName()
        {
            // With both names missing this yields a single space, which counts as whitespace, so
            // the nickname is used instead.
            var name = $"{_profileService.Profile?.FirstName} {_profileService.Profile?.LastName}";
            // For example, a first name with no last name gives the first name plus a trailing
            // space, which is kept. A missing profile leaves PlayerName null.
            PlayerName = string.IsNullOrWhiteSpace(name)
                ? _profileService.Profile?.Nickname
                : name;
        }

        /// <summary>
        /// Picture and name are refreshed before the welcome card is added, because
        /// SetupWelcomePlayersItems copies ProfilePictureUrl and PlayerName.
        /// </summary>
        private void OnProfileUpdated()
        {
            UpdateProfilePicturePath();
            UpdatePlayerName();
            if (_isUserSignedInUseCase.Run())
            {
                // Adds one card per profile update while signed in, with no duplicate check, until
                // the limit of six is reached.
                SetupWelcomePlayersItems();

                // Completes a quick login that was started from the championship tile. The flag is
                // cleared at once, so a later profile update does not start the championship a
                // second time.
                if (_isQuickLoginForChampionship)
                {
                    // Started on a background task so the overlay is hidden without waiting for
                    // navigation.
                    Task.Run(() => StartBullsEyeChampionshipActivity());

                    _isQuickLoginForChampionship = false;
                    QuickLoginOverlayVisible = false;
                }
            }
            else
            {
                // A profile update with no signed-in user empties all welcome cards.
                WelcomePlayerItems.Clear();
            }
        }

        /// <summary>
        /// Runs from ViewAppearing on the main thread and from LoginChangingEvent on a background
        /// thread.
        /// </summary>
        private void OnLoginChanging()
        {
            // In demo mode only the sign-out button is hidden; IsUserSignedIn keeps its last value
            // and is not refreshed.
            if (DemoModeEnabled)
            {
                ShowSignOutButton = false;
            }
            else
            {
                // Refreshed before ShowSignOutButton is computed from it.
                IsUserSignedIn = _isUserSignedInUseCase.Run();
                // The sign-out button shows only on tablets with a signed-in user.
                ShowSignOutButton = IsTablet && IsUserSignedIn;
                RaisePropertyChanged(() => ComingSoon);
                RaisePropertyChanged(() => IsUserSignedIn);
                RaisePropertyChanged(() => IsUserLoggedOut);
            }

            // Quick login is active only while nobody is signed in: the PIN server stops on
            // sign-in and restarts on sign-out. Both run off the calling thread.
            if (_isUserSignedInUseCase.Run())
            {
                _logger.LogInformation("OnLoginChanging Stop Pin Login, user logged in...");
                Task.Run(StopPinLogin);
            }
            else
            {
                _logger.LogInformation("OnLoginChanging Start Pin Login, user logged out...");
                Task.Run(StartPinLogin);
            }
        }

        /// <summary>
        /// The quick-login area is shown before the restart, while the codes stay as they were
        /// until PinChangedEvent supplies new ones.
        /// </summary>
        private Task StartPinLogin()
        {
            QuickLoginVisible = true;
            return _pinServerService.Restart();
        }

        /// <summary>
        /// The codes are cleared and hidden before the server stops, so no old code stays visible
        /// afterwards.
        /// </summary>
        private Task StopPinLogin()
        {
            QuickLoginPinCode = string.Empty;
            QuickLoginQrCode = string.Empty;
            QuickLoginVisible = false;
            return _pinServerService.Stop();
        }

        private async Task EndThisActivity(bool alsoLogUserOut = false)
        {
            // Logout runs before the activity ends, so ending the activity already sees a
            // signed-out user and clears the account stats.
            if (alsoLogUserOut)
            {
                // publish is true here so that other code learns of the logout, unlike the silent
                // logout in the constructor.
                _loginService.Logout(publish: true);
                ShowSignOutButton = false;
            }

            await EndActivity();

            // The presentation hint also tries to close modal views. ConfigureAwait(false) means
            // nothing after it needs the original context.
            await NavigationService
                .ChangePresentation(new MvxPopToRootPresentationHint { TryCloseModals = true })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Also subscribed directly to AddWelcomeCardEvent, so that event adds a card with the
        /// current profile values.
        /// </summary>
        private void SetupWelcomePlayersItems()
        {
            // The card copies the current values. Later changes to the picture or name do not
            // update cards already shown.
            var welcomeItem = new WelcomePlayerItem
            {
                ImagePath = ProfilePictureUrl,
                PlayerName = PlayerName,
                WelcomeText = WelcomePlayerText
            };

            // Avoid showing more than 6 people on screen
            if (WelcomePlayerItems.Count < 6)
            {
                // With six cards already present, the new card is dropped rather than replacing an
                // old one.
                WelcomePlayerItems.Add(welcomeItem);
            }
        }
    }
}
