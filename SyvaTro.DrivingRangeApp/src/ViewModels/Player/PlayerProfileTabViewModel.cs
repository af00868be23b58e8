/*
 * Backs the player profile tab. It reads name, nickname, picture and handicap from the profile
 * service, or demo values when demo mode is on, and exposes them as bindable properties alongside
 * the stats chart view models and a friends summary. Initialize subscribes to login, profile and
 * handicap events and seeds state, and the handlers then raise property changes so bindings
 * re-read the computed getters. The stats repository feeds HasPlayedVG and, when the friends
 * toggle is on, the friends section through Rx subscriptions held in one CompositeDisposable.
 * Commands open settings, edit profile, bag, friends, handicap and login screens, each guarded by
 * demo mode, network or loading state as needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ReactiveUI;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.Models.Player;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Friends;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Player.ProfileStats;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player;

public class PlayerProfileTabViewModel : BaseViewModel
{
    private readonly ISettingsService _settingsService;
    private readonly IFeatureToggles _featureToggles;
    private readonly IProfileService _profileService;
    private readonly IDemoService _demoService;
    private readonly IBagRepository _bagRepository;
    private readonly INetworkService _networkService;
    private readonly IUserInteraction _userInteraction;
    private readonly IStatsRepo _statsRepo;
    private readonly IPlatformHelperService _platformHelperService;
    /// <summary>
    /// Taken only by OnAccountStatsUpdated, around its choice between demo values and the profile
    /// picture.
    /// </summary>
    private readonly object _lockObject = new();

    /// <summary>
    /// Collects the HasPlayedVG and friends subscriptions so ViewDestroy can end both with one
    /// call.
    /// </summary>
    private readonly CompositeDisposable _compositeDisposable = new();
    /// <summary>
    /// Starts at the default section state, so a binding has a value to read before any friends
    /// data arrives.
    /// </summary>
    private readonly MutableObservableData<ProfileFriendsSectionState> _friendsSectionState = new(FriendSectionDefaultValue());

    /// <summary>
    /// Read through on every access with no caching here, so CanShowHandicap always sees the
    /// service's current handicap.
    /// </summary>
    private Handicap Handicap
    {
        get => _profileService.Handicap;
    }

    private bool _temporaryUser;
    private bool _isProfileLoaded;
    private string _playerName;
    private string _playerNickname;
    private string _profilePictureUrl;
    /// <summary>
    /// Written only from the stats repository stream, and it selects which text StatsText returns.
    /// </summary>
    private bool _hasPlayedVG;

    /// <summary>
    /// Gets an <see cref="ObservableData{ProfileFriendsSectionState}"/>
    /// that represents the state of the friend section of the profile.
    /// </summary>
    public ObservableData<ProfileFriendsSectionState> FriendsSectionStateObservable() =>
        _friendsSectionState;

    /// <summary>
    ///     Constructor to main Player profile page
    /// </summary>
    public PlayerProfileTabViewModel(IMvxNavigationService navigationService,
                                     IQuavitoEventService eventService,
                                     ISettingsService settingsService,
                                     IProfileService profileService,
                                     ILoginService loginService,
                                     IDemoService demoService,
                                     IBagRepository bagRepository,
                                     ILogger<PlayerProfileTabViewModel> logger,
                                     INetworkService networkService,
                                     IUserInteraction userInteraction,
                                     IErrorHandlingService errorHandlingService,
                                     IStatsRepo statsRepo,
                                     IFeatureToggles featureToggles,
                                     IPlatformHelperService platformHelperService)
        : base(
            eventService,
            navigationService)
    {
        // Services
        _settingsService = settingsService;
        _profileService = profileService;
        _demoService = demoService;
        _bagRepository = bagRepository;
        _networkService = networkService;
        _userInteraction = userInteraction;
        _statsRepo = statsRepo;
        _featureToggles = featureToggles;
        _platformHelperService = platformHelperService;

        // View models
        LoginModel = new LoginModel<PlayerProfileTabViewModel>(loginService, logger, errorHandlingService);

        // Commands
        RegisterCommand = new MvxAsyncCommand(DoRegisterCommand);
        SignInCommand = new MvxAsyncCommand(DoSignInCommand);
        ShowSettingsCommand = new MvxAsyncCommand(() => NavigationService.Navigate<SettingsViewModel>());
        ShowEditProfileCommand = new MvxAsyncCommand(DoShowEditProfileCommand);
        ShowMyBagCommand = new MvxAsyncCommand(DoShowMyBagCommand);
        NavigateToFriendsCommand = new MvxAsyncCommand(DoNavigateToFriendsCommand);
        // The can-execute check runs again only when OnHandicapUpdated calls
        // RaiseCanExecuteChanged, so the button state follows handicap and demo-mode changes.
        ShowHandicapCommand = new MvxAsyncCommand(DoShowHandicapCommand, CanShowHandicap);

        // Subscriptions
        _statsRepo.HasPlayedVG
                  .ObserveOn(RxApp.MainThreadScheduler)
                  .Subscribe(played => HasPlayedVG = played)
                  .DisposeWith(_compositeDisposable);

        // The toggle is checked once, at construction. If it is off here, this instance never
        // subscribes to the friends stream.
        if (featureToggles.IsFriendsEnabled())
        {
            GetFriendsData();
        }
    }

    /// <summary>
    /// A live view of the repository's list. Each chart property below filters it by model type and
    /// yields null when no item of that type exists.
    /// </summary>
    public IEnumerable<IStatsViewModel<INotifyPropertyChanged>> StatsItems => _statsRepo.ItemViewModels;

    /// <summary>
    /// Demo mode counts as loaded whatever _isProfileLoaded holds, so demo content shows without a
    /// real profile.
    /// </summary>
    public bool IsProfileLoaded => IsDemoModeEnabled || _isProfileLoaded;

    public IMvxAsyncCommand ShowMyBagCommand { get; }

    public IMvxAsyncCommand ShowHandicapCommand { get; }

    public IMvxAsyncCommand ShowEditProfileCommand { get; }

    public IMvxAsyncCommand ShowSettingsCommand { get; }

    /// <summary>
    /// Falls back to false when no demo service was injected.
    /// </summary>
    private bool IsDemoModeEnabled => _demoService?.Enabled ?? false;

    public bool TemporaryUser
    {
        get => _temporaryUser;
        private set => SetProperty(ref _temporaryUser, value);
    }

    public bool IsFriendsEnabled => _featureToggles.IsFriendsEnabled();

    public string PlayerName
    {
        get => _playerName;
        private set => SetProperty(ref _playerName, value);
    }

    public string PlayerNickname
    {
        get => _playerNickname;
        private set => SetProperty(ref _playerNickname, value);
    }

    /// <summary>
    /// Unlike the other properties, this setter is public and raises a change even when the value
    /// is unchanged.
    /// </summary>
    public string ProfilePictureUrl
    {
        get => _profilePictureUrl;
        set
        {
            _profilePictureUrl = value;
            RaisePropertyChanged(() => ProfilePictureUrl);
        }
    }

    public bool HasPlayedVG
    {
        get => _hasPlayedVG;
        private set
        {
            // StatsText is derived from HasPlayedVG and has no setter, so its change is raised
            // here by hand.
            SetProperty(ref _hasPlayedVG, value);
            RaisePropertyChanged(() => StatsText);
        }
    }

    public LoginModel<PlayerProfileTabViewModel> LoginModel { get; }

    public IMvxAsyncCommand NavigateToFriendsCommand { get; }

    /// <summary>
    ///     The implemented Vm for the Green in regulation chart
    /// </summary>
    public IStatsViewModel<GreensInRegulationStatsModel> GreensInRegulationChartViewModel =>
        StatsItems.OfType<IStatsViewModel<GreensInRegulationStatsModel>>().FirstOrDefault();

    /// <summary>
    ///     The implemented Vm for the driving the ball chart
    /// </summary>
    public IStatsViewModel<DrivesStatsModel> DriveNumbersViewModel =>
        StatsItems.OfType<IStatsViewModel<DrivesStatsModel>>().FirstOrDefault();

    /// <summary>
    ///     The implemented Vm for the fairways hit chart
    /// </summary>
    public IStatsViewModel<FairwaysStatsModel> FairwaysViewModel =>
        StatsItems.OfType<IStatsViewModel<FairwaysStatsModel>>().FirstOrDefault();

    /// <summary>
    ///     The implemented Vm for the Score by par chart
    /// </summary>
    public IStatsViewModel<ParScoresStatsModel> ScoresByParViewModel =>
        StatsItems.OfType<IStatsViewModel<ParScoresStatsModel>>().FirstOrDefault();

    /// <summary>
    ///     The implemented Vm for the round scores chart
    /// </summary>
    public IStatsViewModel<RoundScoresStatsModel> RoundScoresChartViewModel =>
        StatsItems.OfType<IStatsViewModel<RoundScoresStatsModel>>().FirstOrDefault();

    /// <summary>
    /// These four getters compute on every read and raise nothing themselves. OnProfileUpdated
    /// raises PlayerImagePath, and OnHandicapUpdated raises the three handicap values.
    /// </summary>
    public string PlayerImagePath => GetProfileImagePath();

    public double HandicapChange => GetHandicapChange();

    public string DisplayHandicap => GetDisplayHandicap();

    public string DisplayHandicapChange => GetDisplayHandicapChange();

    /// <summary>
    /// Forwards to LoginModel so the platform view can supply the OIDC browser that sign-in uses.
    /// </summary>
    public IdentityModel.OidcClient.Browser.IBrowser Browser
    {
        get => LoginModel.Browser;
        set => LoginModel.Browser = value;
    }

    public string TitleText => Resources.Strings.LoginDashboard_CreateProfile.ToUpper();

    public string PersonalizedBagText => Resources.Strings.LoginDashboard_PersonalizedBag;

    public string FollowProgressText => Resources.Strings.LoginDashboard_FollowProgress;

    public string GetInsightsText => Resources.Strings.LoginDashboard_Insights;

    public string MyBagTitle => Strings.MyBagTitle;

    public string TMHandicapButtonTitle => Strings.Syvatro_Handicap;

    public string StatsText => HasPlayedVG ? Strings.ProfileStatsText : Strings.ProfileStatsTextEmpty;

    public string MyBagImageResource => "image_mybag";

    public string CreateProfileDescriptionText => Strings.PlayerProgessMessageSubHeader;

    public string EditProfileText => Strings.PlayerOverViewEditProfileText;

    public string RegisterText => Strings.LoginDashboard_CreateProfile.ToUpper();

    public string SignInText => Strings.LoginDashboard_SignIn.ToUpper();

    /// <summary>
    /// True only for the duration of RefreshStringResources, which raises its change in between. A
    /// binding can therefore tell a language refresh apart from other updates.
    /// </summary>
    public bool LanguageChanged { get; set; }

    public string LoginUri => _settingsService.CloudLoginBaseUrl.ToString();

    public IMvxAsyncCommand RegisterCommand { get; }

    public IMvxAsyncCommand SignInCommand { get; }

    /// <summary>
    /// In demo mode this returns a bundled resource path. Otherwise it returns null while no
    /// profile is loaded.
    /// </summary>
    private string GetProfileImagePath()
    {
        if (DemoModeEnabled)
            return "res:image_demo_profile";

        return _profileService.Profile?.PicturePath;
    }

    private string GetDisplayHandicap()
    {
        if (DemoModeEnabled)
            return "-";

        return _profileService.Handicap.DisplayHandicap;
    }

    private string GetDisplayHandicapChange()
    {
        if (DemoModeEnabled)
            return "-";

        return _profileService.Handicap.DisplayHandicapChange;
    }

    /// <summary>
    /// NaN in demo mode, so comparing the result with zero is false in both directions.
    /// </summary>
    private double GetHandicapChange()
    {
        if (DemoModeEnabled)
            return double.NaN;

        return _profileService.Handicap.HandicapChange;
    }

    /// <summary>
    /// The handicap is re-read on each evaluation, so a new value from the service takes effect
    /// after the next RaiseCanExecuteChanged.
    /// </summary>
    private bool CanShowHandicap()
    {
        return Handicap.HandicapValue > double.MinValue && !DemoModeEnabled;
    }

    /// <summary>
    /// When offline, the returned task is the alert's, and no navigation happens.
    /// </summary>
    private Task DoShowHandicapCommand()
    {
        if (!_networkService.IsInternetAvailable)
        {
            return _userInteraction.AlertAsync(
                Strings.NoInternetConnectionMessage,
                Strings.NoInternetConnectionTitle,
                Strings.OK,
                false);
        }
        return NavigationService.Navigate<PlayerMyHandicapViewModel>();
    }

    /// <summary>
    /// In demo mode this is a no-op.
    /// </summary>
    private Task DoNavigateToFriendsCommand()
    {
        return IsDemoModeEnabled ? Task.CompletedTask : NavigationService.Navigate<FriendsViewModel>();
    }

    /// <summary>
    /// Returns without acting unless the profile service's initialize task exists and completed
    /// successfully. An empty bag then opens the bag editor as a root, non-modal, non-animated
    /// onboarding step; any clubs open the overview.
    /// </summary>
    private async Task DoShowMyBagCommand()
    {
        if (!(_profileService.InitializeTask?.IsSuccessfullyCompleted ?? false))
        {
            return;
        }

        var isBagEmpty = !(await _bagRepository.GetCurrentBag()).Any();

        if (isBagEmpty)
        {
            await NavigationService
                  .Navigate<PlayerEditMyBagViewModel, ActivityOnboardingParameters>(new ActivityOnboardingParameters
                      {
                          ShowModally = false,
                          ShowAnimated = false,
                          FromRoot = true,
                      })
                  .ConfigureAwait(false);
        }
        else
        {
            await NavigationService.Navigate<PlayerMyBagOverViewModel>()
                                   .ConfigureAwait(true);
        }
    }

    /// <summary>
    /// If NavigationService is null this returns a completed task. Sign-in below differs only in
    /// the OidcType it passes.
    /// </summary>
    private Task DoRegisterCommand()
    {
        return NavigationService?.Navigate<LoginViewModel, LoginViewModel.InitializeParameters>(
            new LoginViewModel.InitializeParameters(OidcType.SignUp)) ?? Task.CompletedTask;
    }

    private Task DoSignInCommand()
    {
        return NavigationService?.Navigate<LoginViewModel, LoginViewModel.InitializeParameters>(
            new LoginViewModel.InitializeParameters(OidcType.SignIn)) ?? Task.CompletedTask;
    }

    protected override void OnLanguageWillChangeEvent()
    {
        base.OnLanguageWillChangeEvent();

        // The flag brackets the refresh, so LanguageChanged is true only while the text properties
        // are being re-raised.
        LanguageChanged = true;
        RefreshStringResources();
        LanguageChanged = false;
    }

    public override void ViewDestroy(bool viewFinishing = true)
    {
        // Ends the HasPlayedVG and friends subscriptions once the view is finishing. A view destroyed
        // without finishing may be rebound to this instance, so they stay active then.
        if (viewFinishing)
            _compositeDisposable.Dispose();
        base.ViewDestroy(viewFinishing);
    }

    /// <summary>
    /// TemporaryUser is read before the subscriptions so it is set even if an event fires straight
    /// away. All three handlers are subscribed with the background-thread option.
    /// </summary>
    public override Task Initialize()
    {
        TemporaryUser = _settingsService.TemporaryAccount;

        // strong instance references are required between init and dispose for navigation to be on the right viewModel
        LonglifeEventTokens.Add(EventService.GetEvent<LoginChangingEvent>()
                                .Subscribe(OnLoginChanging, ThreadOption.BackgroundThread));
        LonglifeEventTokens.Add(EventService.GetEvent<ProfileUpdatedEvent>()
                                .Subscribe(OnProfileUpdated, ThreadOption.BackgroundThread));
        LonglifeEventTokens.Add(EventService.GetEvent<HandicapUpdatedEvent>()
                                .Subscribe(OnHandicapUpdated, ThreadOption.BackgroundThread));

        // Seeds picture, name and loaded state now rather than waiting for the first profile
        // event. OnProfileUpdated runs second and overwrites the picture set by the first call.
        OnAccountStatsUpdated();
        OnProfileUpdated();

        return base.Initialize();
    }

    /// <summary>
    /// Re-reads TemporaryUser every time the view appears, not only at Initialize.
    /// </summary>
    public override void ViewAppearing()
    {
        base.ViewAppearing();
        TemporaryUser = _settingsService.TemporaryAccount;
    }

    /// <summary>
    /// Both login statuses go back to Ready on every appearance. Outside demo mode the stats
    /// refresh is started on the thread pool and not awaited, so this method does not wait for it.
    /// </summary>
    public override void ViewAppeared()
    {
        base.ViewAppeared();
        LoginModel.RegisterProcessingStatus = ProcessingStatus.Ready;
        LoginModel.SignInProcessingStatus = ProcessingStatus.Ready;

        if (!IsDemoModeEnabled)
        {
            Task.Run(() => { _statsRepo.RefreshData(); });
        }
    }

    /// <summary>
    /// These static fields are shared by every stats model, so they must be set before any chart
    /// renders. Clearing the stats data follows.
    /// </summary>
    protected override void ViewAppearingInitially()
    {
        // We need to load the font before we hit an on-teh-fly-chart render
        // Otherwise our first chart may miss the font
        var oswaldFont = _platformHelperService.GetSkiaTypefaceFromAssetFont("Oswald-Medium");
        var latoFont = _platformHelperService.GetSkiaTypefaceFromAssetFont("Lato-Bold");
        BaseStatsModel.Scale = _platformHelperService.GetDeviceScale();
        BaseStatsModel.OswaldTypeFace = oswaldFont;
        BaseStatsModel.LatoTypeFace = latoFont;

        _statsRepo.ClearData();
    }

    /// <summary>
    /// Raises no change itself. Bindings see IsProfileLoaded turn false only when the next
    /// OnProfileUpdated raises it.
    /// </summary>
    private void OnLoginChanging()
    {
        _isProfileLoaded = false;
    }

    /// <summary>
    /// When the friends toggle is on, the friends section is reset to its default on every profile
    /// update. With no profile, only the login statuses and picture are reset; name, nickname and
    /// _isProfileLoaded keep their previous values.
    /// </summary>
    private void OnProfileUpdated()
    {
        var profile = _profileService.Profile;

        if (_featureToggles.IsFriendsEnabled())
        {
            _friendsSectionState.PostValue(FriendSectionDefaultValue());
        }

        if (!IsDemoModeEnabled)
        {
            if (profile != null)
            {
                // Plain concatenation treats a null part as empty, so a FirstName of "Ana" with a
                // null LastName gives "Ana ".
                PlayerName = profile.FirstName + " " + profile.LastName;
                PlayerNickname = profile.Nickname;
                ProfilePictureUrl = profile.PicturePath;
                _isProfileLoaded = true;
            }
            else
            {
                LoginModel.RegisterProcessingStatus = ProcessingStatus.Ready;
                LoginModel.SignInProcessingStatus = ProcessingStatus.Ready;
                ProfilePictureUrl = string.Empty;
            }
        }
        else
        {
            SetProfileToDemo();
        }

        // PlayerImagePath and IsProfileLoaded are computed, so these explicit raises are what
        // refresh their bindings.
        RaisePropertyChanged(() => IsProfileLoaded);
        RaisePropertyChanged(() => PlayerName);
        RaisePropertyChanged(() => PlayerNickname);
        RaisePropertyChanged(() => PlayerImagePath);
        TemporaryUser = _settingsService.TemporaryAccount;
    }

    /// <summary>
    /// A new state is built on each call, so the title and summary use the current language's
    /// strings.
    /// </summary>
    private static ProfileFriendsSectionState FriendSectionDefaultValue() =>
        new(
            Strings.FriendsTabTitle.ToUpper(),
            Strings.PlayerProfile_Friends_Summary.TranslateFormat(0, "count", "0"),
            false,
            Array.Empty<string>());

    /// <summary>
    /// Each emission is mapped to presentation state on the main thread and posted to the section,
    /// which replaces the default values.
    /// </summary>
    private void GetFriendsData()
    {
        _statsRepo.FriendsObservable()
                  .ObserveOn(RxApp.MainThreadScheduler)
                  .Subscribe(
                      profileFriends => _friendsSectionState
                                        .PostValue(FriendsMapper.RemoteToPresentation(profileFriends)))
                  .DisposeWith(_compositeDisposable);
    }

    /// <summary>
    /// Raised by name strings, so these must match the property names exactly. Also called when
    /// demo mode toggles, because that switches the getters to "-" and NaN.
    /// </summary>
    private void OnHandicapUpdated()
    {
        RaisePropertyChanged("DisplayHandicap");
        RaisePropertyChanged("DisplayHandicapChange");
        RaisePropertyChanged("HandicapChange");
        ShowHandicapCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Does nothing for temporary accounts. Otherwise it sets demo values or the profile picture
    /// under _lockObject.
    /// </summary>
    private void OnAccountStatsUpdated()
    {
        if (!_settingsService.TemporaryAccount)
        {
            lock (_lockObject)
            {
                if (DemoModeEnabled)
                {
                    SetProfileToDemo();
                }
                else
                {
                    ProfilePictureUrl = _profileService.Profile?.PicturePath;
                }
            }
        }
    }

    /// <summary>
    /// PlayerName is the uppercased demo nickname. Both name fields become null when the demo
    /// service has no profile.
    /// </summary>
    private void SetProfileToDemo()
    {
        PlayerName = _demoService.Profile?.Nickname?.ToUpper();
        PlayerNickname = _demoService.Profile?.Nickname;
        ProfilePictureUrl = "res:image_demo_profile";
    }

    /// <summary>
    /// Demo mode changes what the handicap getters and CanShowHandicap return, so they are
    /// re-raised here.
    /// </summary>
    protected override void OnDemoModeActivationChange(bool enabled)
    {
        base.OnDemoModeActivationChange(enabled);
        OnHandicapUpdated();
    }

    /// <summary>
    /// Returns a completed task, without navigating, while the profile is unloaded or demo mode is
    /// on.
    /// </summary>
    private Task DoShowEditProfileCommand()
    {
        // Support issue with missing info if command is pressed before loaded
        return IsProfileLoaded && !IsDemoModeEnabled ?
            NavigationService.Navigate<EditProfileViewModel>() :
            Task.CompletedTask;
    }

    /// <summary>
    /// A text property only updates after a language change if it is listed here.
    /// </summary>
    private void RefreshStringResources()
    {
        RaisePropertyChanged(() => CreateProfileDescriptionText);
        RaisePropertyChanged(() => EditProfileText);
        RaisePropertyChanged(() => SignInText);
        RaisePropertyChanged(() => RegisterText);
        RaisePropertyChanged(() => LanguageChanged);
        RaisePropertyChanged(() => MyBagTitle);
        RaisePropertyChanged(() => TMHandicapButtonTitle);
        RaisePropertyChanged(() => TitleText);
        RaisePropertyChanged(() => PersonalizedBagText);
        RaisePropertyChanged(() => FollowProgressText);
        RaisePropertyChanged(() => GetInsightsText);
        RaisePropertyChanged(() => StatsText);
    }
}
