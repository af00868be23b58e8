/*
 * Drives the settings screen by building a list of header, item, toggle and sign-out models that
 * the view binds to, and routing each selection to a command or a navigation. Initialize builds
 * that list, starts fetching the privacy and terms HTML from the portal in the background, then
 * subscribes to profile updates so the name, nickname and picture bindings refresh. A language
 * change rebuilds the list and re-raises every translated text. The remaining commands handle
 * debug mode, sign-out, profile picture upload and removal, and the confirmation tone, mostly by
 * calling the injected services and tracking analytics events.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;
using SyvaTro.DrivingRangeApp.Helpers;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings
{
    /// <summary>
    /// EventService, NavigationService, LonglifeEventTokens, ViewTitle and DemoModeEnabled come
    /// from the inherited flow view model.
    /// </summary>
    public class SettingsViewModel : BaseActivityFlowViewModel
    {
        // PRIVATE READONLY FIELDS
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly IDebugService _debugService;
        private readonly IUserInteraction _userInteraction;
        private readonly ISystemInfoService _systemInfoService;
        private readonly ILoginService _loginService;
        private readonly IProfileService _profileService;
        private readonly IProgressHudService _progressHudService;
        private readonly ILanguageService _languageService;
        private readonly ISettingsService _settingsService;
        private readonly ISharedAudioService _sharedAudioService;
        private readonly IUnitSystemInfoService _unitSystemInfoService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IPlatformHelperService _platformHelperService;

        // PRIVATE FIELDS
        private string _htmlSourcePrivacy;
        /// <summary>
        /// Both fields are set by LoadHtml when its requests return a result. They stay null until
        /// then, and the detail screens receive whatever they hold at the moment a link is tapped.
        /// </summary>
        private string _htmlSourceTerms;

        /// <summary>
        /// Computed on each read, so after a language change only the property-changed notification
        /// raised in OnLanguageWillChangeEvent is needed.
        /// </summary>
        public string VersionNumber => Strings.PlayerSettingsVersion.TranslateFormat("version", _systemInfoService.AppVersionFull);
        public string PrivacyNoticeText => Strings.PlayerSettingsPrivacyNoticeText;
        public string TermsAndConditionsText => Strings.TermsAndConditions;
        public string OpenSourceLibrariesText => Strings.OpenSourceLibraries;

        public string PlayerImagePath => _profileService.Profile?.PicturePath;
        /// <summary>
        /// With a first name "Ann" and a last name "Lee" this yields "ANN LEE". With no profile it
        /// yields the uppercased no-profile text.
        /// </summary>
        public string PlayerName => GetPlayerFullName().ToUpper();
        public string PlayerNickname => _profileService.Profile?.Nickname;
        /// <summary>
        /// False for a temporary account or in demo mode. It is only read while the list is built,
        /// so the account and sign-out entries follow its value at build time.
        /// </summary>
        public bool IsSignedIn => !_settingsService.TemporaryAccount && !DemoModeEnabled;
        public bool IsConfirmationToneOn => _settingsService.ConfirmationTone;


        public IMvxCommand ShowOpenSourceLibraries { get; }
        public IMvxCommand ShowTermsAndConditions { get; }
        public IMvxCommand ShowPrivacyNotice { get; }
        public IMvxCommand ToggleDebugCommand { get; }
        public IMvxAsyncCommand SignOutCommand { get; }
        public IMvxCommand ShowChangePasswordCommand { get; }
        public IMvxAsyncCommand RemovePlayerProfilePictureCommand { get; }
        public IMvxAsyncCommand<Stream> UploadProfilePictureCommand { get; }
        public IMvxCommand<bool> ToggleConfirmationToneCommand { get; }
        public IMvxAsyncCommand ShowWhatsNewViewModelCommand { get; }
        public IMvxAsyncCommand<ISettingsModel> ItemSelectedCommand { get; }
        /// <summary>
        /// Replaced by a new collection on every rebuild rather than cleared, so bindings only see
        /// the new list after a property-changed notification for SettingsModels.
        /// </summary>
        public MvxObservableCollection<ISettingsModel> SettingsModels { get; private set; }

        public SettingsViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, INavigationFlowService navigationFlowService, 
            IDebugSettingsService debugSettingsService, IDebugService debugService, IUserInteraction userInteraction, 
            ISystemInfoService systemInfoService, ILoginService loginService, IProfileService profileService, IProgressHudService progressHudService, ILanguageService languageService, 
            ISettingsService settingsService, ISharedAudioService sharedAudioService, IUnitSystemInfoService unitSystemInfoService, IAnalyticsService analyticsService, IPlatformHelperService platformHelperService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _debugSettingsService = debugSettingsService;
            _debugService = debugService;
            _userInteraction = userInteraction;
            _systemInfoService = systemInfoService;
            _loginService = loginService;
            _profileService = profileService;
            _progressHudService = progressHudService;
            _languageService = languageService;
            _settingsService = settingsService;
            _sharedAudioService = sharedAudioService;
            _unitSystemInfoService = unitSystemInfoService;
            _analyticsService = analyticsService;
            _platformHelperService = platformHelperService;

            // The commands must exist before InitializeSettingsModels runs, because list items
            // reuse the ShowChangePasswordCommand, ShowWhatsNewViewModelCommand,
            // ToggleConfirmationToneCommand and SignOutCommand instances.
            ToggleDebugCommand = new MvxCommand(OnDebugToggled);
            ShowOpenSourceLibraries = new MvxCommand(NavigateToOssLibraries);
            ShowTermsAndConditions = new MvxCommand(NavigateToTermsAndConditions);
            ShowPrivacyNotice = new MvxCommand(NavigateToPrivacyNotice);
            SignOutCommand = new MvxAsyncCommand(SignOut);
            ShowChangePasswordCommand = new MvxAsyncCommand(NavigateToChangePassword);
            ShowWhatsNewViewModelCommand = new MvxAsyncCommand(NavigateToWhatsNewViewModel);
            RemovePlayerProfilePictureCommand = new MvxAsyncCommand(DoRemovePlayerProfilePictureCommand);
            UploadProfilePictureCommand = new MvxAsyncCommand<Stream>(DoUploadProfilePictureCommand);
            ToggleConfirmationToneCommand = new MvxCommand<bool>(OnConfirmationToneToggled);
            ItemSelectedCommand = new MvxAsyncCommand<ISettingsModel>(OnItemSelectedCommand);

            ViewTitle = Strings.SettingsText.ToUpper();
        }

        public override async Task Initialize()
        {
            // The list is built from the services' current state before the base initialization
            // runs.
            InitializeSettingsModels();

            // The returned task is not awaited, so both portal requests run while initialization
            // continues.
            LoadHtml();

            await base.Initialize();

            // The subscription token is kept in LonglifeEventTokens, held by the base class, so
            // profile updates keep reaching OnProfileUpdated.
            InitializeEvents();

            _analyticsService.TrackEvent("Open Settings", new Dictionary<string, string>());
        }

        // PROTECTED OVERRIDES
        protected override Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }

        // PRIVATE METHODS
        private async Task OnItemSelectedCommand(ISettingsModel settingsItemModel)
        {
            // Headers are only section titles and never react to a tap.
            if (settingsItemModel is SettingsHeaderModel)
            {
                return;
            }

            // Any model that is not a SettingsItemModel is ignored here. The toggle reports its
            // changes through its own ValueChangedCommand.
            if (!(settingsItemModel is SettingsItemModel modelItem))
            {
                return;
            }

            // An item can carry a click command, a target view model, or both. For example, the
            // Profile item only has a click command, which navigates to EditProfileViewModel.
            modelItem.ClickCommand?.Execute();

            if (modelItem.NextViewModel != null)
            {
                // The tapped item itself is passed as the navigation parameter. For example, the
                // Units item opens UnitsPreferenceViewModel with that item.
                await NavigationService.Navigate(modelItem.NextViewModel, modelItem);
            }
        }

        private void InitializeEvents()
        {
            LonglifeEventTokens.Add(EventService.GetEvent<ProfileUpdatedEvent>().Subscribe(OnProfileUpdated));
        }

        protected override void OnLanguageWillChangeEvent()
        {
            // The base handler runs first, then the list is rebuilt so its titles and values are
            // read again from Strings and the services.
            base.OnLanguageWillChangeEvent();

            InitializeSettingsModels();
            ViewTitle = Strings.SettingsText.ToUpper();
            RaisePropertyChanged(() => VersionNumber);
            RaisePropertyChanged(() => PrivacyNoticeText);
            RaisePropertyChanged(() => TermsAndConditionsText);
            RaisePropertyChanged(() => OpenSourceLibrariesText);
            RaisePropertyChanged(() => SettingsModels);
        }

        private void OnProfileUpdated()
        {
            // These three getters read the profile on every access, so raising the notifications
            // is enough to refresh them.
            RaisePropertyChanged(() => PlayerName);
            RaisePropertyChanged(() => PlayerNickname);
            RaisePropertyChanged(() => PlayerImagePath);
        }

        /// <summary>
        /// When signed in, the list holds 13 entries: an account header with 3 items, an
        /// app-settings header with 4 entries, an untitled header with What's New, and an untitled
        /// header with Sign Out. When not signed in, only 7 remain: the app-settings section and
        /// What's New.
        /// </summary>
        private void InitializeSettingsModels()
        {
            // A fresh collection is created so that rebuilding after a language change does not
            // append duplicates.
            SettingsModels = new MvxObservableCollection<ISettingsModel>();

            if (IsSignedIn)
            {
                // PROFILE SETTINGS
                SettingsModels.Add(new SettingsHeaderModel(Strings.SettingsOverview_Account));
                SettingsModels.Add(new SettingsItemModel(Strings.SettingsOverview_Profile, string.Empty)
                {
                    ClickCommand = new MvxAsyncCommand(DoNavigateToProfile)
                });
                SettingsModels.Add(new SettingsItemModel(Strings.PlayerEditProfileChangePasswordText, string.Empty)
                {
                    ClickCommand = ShowChangePasswordCommand
                });
                SettingsModels.Add(new SettingsItemModel(Strings.SettingsOverview_Privacy, string.Empty)
                {
                    ClickCommand = new MvxAsyncCommand(NavigateToPrivacySettings)
                });
            }

            // APP SETTINGS
            SettingsModels.Add(new SettingsHeaderModel(Strings.SettingsOverview_AppSettings));
            // The value column shows the current unit system's display name, or null if none is
            // set.
            SettingsModels.Add(new SettingsItemModel(Strings.PlayerSettingsUnits, _unitSystemInfoService.Current?.DisplayName)
            {
                NextViewModel = typeof(UnitsPreferenceViewModel)
            });
            SettingsModels.Add(new SettingsItemModel(Strings.Settings_Language, _languageService.CurrentSelectedLanguage?.LocalName)
            {
                NextViewModel = typeof(LanguagesPreferenceViewModel)
            });
            // The toggle starts from the saved setting. Flipping it runs
            // ToggleConfirmationToneCommand, which writes the new value back.
            SettingsModels.Add(new SettingsToggleModel(Strings.PlayerSettingsConfirmationTone, IsConfirmationToneOn)
            {
                ValueChangedCommand = ToggleConfirmationToneCommand
            });
            // The voice-over summary is computed once per rebuild, so it only changes on screen
            // when the list is built again.
            var voiceoverValue = GetVoiceOverValue();
            SettingsModels.Add(new SettingsItemModel(Strings.PlayerSettingsVoiceover, voiceoverValue)
            {
                NextViewModel = typeof(VoiceOverPreferenceViewModel)
            });

            // WHAT'S NEW
            SettingsModels.Add(new SettingsHeaderModel(string.Empty));
            // An untitled header groups What's New into its own section.
            SettingsModels.Add(new SettingsItemModel(Strings.WhatsNewSettingsTitle, string.Empty)
            {
                ClickCommand = ShowWhatsNewViewModelCommand
            });

            // SIGN OUT
            if (IsSignedIn)
            {
                // Sign Out gets its own untitled section at the end of the list.
                SettingsModels.Add(new SettingsHeaderModel(string.Empty));
                SettingsModels.Add(new SettingsSignOutModel(Strings.SignOutButtonText)
                {
                    ClickCommand = SignOutCommand
                });
            }
        }

        private string GetVoiceOverValue()
        {
            // A missing saved list is treated as empty before the audio service turns the
            // selection into display text.
            var savedSelectedTypes = _settingsService.VoiceOverTypes ?? new List<string>();

            return _sharedAudioService.SelectedVoiceoverTypes(savedSelectedTypes);
        }

        private Task NavigateToPrivacySettings()
        {
            return NavigationService.Navigate<PrivacyPreferenceViewModel>();
        }

        private Task DoNavigateToProfile()
        {
            return NavigationService.Navigate<EditProfileViewModel>();
        }

        private async Task LoadHtml()
        {
            // Falls back to a built-in portal address when no base URL is configured. The endpoint
            // paths are appended directly, so a configured base URL needs a trailing slash.
            var portal = _settingsService.PortalBaseUrl?.ToString() ?? "https://range-portal.example/";
            // The requests run one after the other: the terms are only fetched once the privacy
            // request has finished.
            var privacyPolicy = await HttpClientHelper.GetListAsync<TermsAndConditions>(portal + "api/properties/GetPrivacyPolicy", 10);
            // A null result leaves the field unchanged, so the detail screen then receives null.
            if (privacyPolicy != null)
                _htmlSourcePrivacy = privacyPolicy.Value;

            var termsAndConditions = await HttpClientHelper.GetListAsync<TermsAndConditions>(portal + "api/properties/GetTermsAndConditions", 10);
            if (termsAndConditions != null)
                _htmlSourceTerms = termsAndConditions.Value;
        }

        private void OnDebugToggled()
        {
            // Tracked on every tap, whichever way the toggle ends up.
            _analyticsService.TrackEvent("Debug Toggled", new Dictionary<string, string>());

            // When debug is already on, nothing changes until the user confirms. The confirm
            // callback disables debug and reports it.
            if (_debugSettingsService.IsDebugEnabled)
            {
                _userInteraction.Confirm(
                    "Are you sure you want to disable debug mode?",
                    () =>
                    {
                        _debugService.Disable();
                        _userInteraction.Alert("Debug mode disabled.", null, "Debug mode", "OK");
                    },
                    "Debug mode is already enabled",
                    Strings.Affirmation,
                    Strings.Negation);

                return;
            }

            _debugService.Enable();

            // The flag is read again after Enable to tell whether enabling took effect. If it did
            // not, the user is told a login is needed.
            if (_debugSettingsService.IsDebugEnabled)
            {
                _userInteraction.Alert("You enabled debug mode!\nHave fun....", null, "Debug mode", "OK");
            }
            else
            {
                _userInteraction.Alert("You need to be logged in!", null, "Debug mode", "OK");
            }
        }

        private void NavigateToOssLibraries()
        {
            NavigationService.Navigate<OssLibrariesViewModel>();
        }

        private void NavigateToTermsAndConditions()
        {
            // The terms page and the privacy page share one detail view model, told apart by the
            // Page value and given the HTML cached by LoadHtml.
            NavigationService.Navigate<TermsAndConditionsDetailsViewModel, TermsAndConditionsDetailsParameter>(new TermsAndConditionsDetailsParameter
            {
                Page = TermsAndConditionsDetailsParameterPage.SettingsTermsAndConditions,
                HtmlSource = _htmlSourceTerms
            });
        }

        private void NavigateToPrivacyNotice()
        {
            NavigationService.Navigate<TermsAndConditionsDetailsViewModel, TermsAndConditionsDetailsParameter>(new TermsAndConditionsDetailsParameter
            {
                Page = TermsAndConditionsDetailsParameterPage.SettingsPrivacyNotice,
                HtmlSource = _htmlSourcePrivacy
            });
        }

        private async Task SignOut()
        {
            // Only an explicit confirmation signs out. Any other result leaves the session
            // untouched.
            var result = await _userInteraction.ConfirmAsync(string.Empty, Strings.EndSessionPromptMessage, Strings.Confirm, Strings.Cancel);

            if (result == UserInteractionResultType.Confirmed)
            {
                // Logout runs before the navigation stack is popped to its root, and the event is
                // tracked last.
                _loginService.Logout(true);
                await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
                _analyticsService.TrackEvent("Sign Out", new Dictionary<string, string>());
            }
        }

        private Task NavigateToChangePassword()
        {
            return NavigationService.Navigate<PlayerChangePasswordViewModel>();
        }

        private Task NavigateToWhatsNewViewModel()
        {
            // IsFromSettings tells the What's New screen that it was opened from here and not at
            // startup.
            return NavigationService.Navigate<WhatsNewViewModel, WhatsNewViewModel.Parameters>(new WhatsNewViewModel.Parameters { IsFromSettings = true });
        }
        private async Task DoRemovePlayerProfilePictureCommand()
        {
            try
            {
                // A short pause of 200 ms comes before the progress HUD is shown.
                await Task.Delay(200);
                await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
                // The removal gets 10 seconds before its token cancels.
                var cancellationTokenSource = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10));
                await _profileService.RemoveProfilePictureAsync(cancellationTokenSource.Token);

                _analyticsService.TrackEvent("Remove Profile Picture", new Dictionary<string, string>
                {
                    { "ViewModel", nameof(SettingsViewModel) }
                });
            }
            catch (Exception)
            {
                // Any failure, including a timeout, shows the error text in the HUD and dismisses
                // it after 2 seconds.
                _progressHudService.ShowErrorWithStatus(Strings.PlayerProfileEditRemoveProfilePhotoError);
                _progressHudService.Dismiss(TimeSpan.FromSeconds(2));
            }
        }

        private async Task DoUploadProfilePictureCommand(Stream imageStream)
        {
            try
            {
                await Task.Delay(200);
                await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
                // The upload gets 100 seconds, ten times the removal's limit, before its token
                // cancels.
                var cancellationTokenSource = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(100));
                await _profileService.UploadProfilePictureAsync(imageStream, cancellationTokenSource.Token);

                _analyticsService.TrackEvent("Update Profile Picture", new Dictionary<string, string>
                {
                    { "ViewModel", nameof(SettingsViewModel) }
                });
            }
            catch (Exception)
            {
                // Any failure shows the upload error in the HUD and dismisses it after 2 seconds.
                _progressHudService.ShowErrorWithStatus(Strings.PlayerProfileEditUploadError);
                _progressHudService.Dismiss(TimeSpan.FromSeconds(2));
            }
        }

        private void OnConfirmationToneToggled(bool isOn)
        {
            // Only the stored setting changes. The list is not rebuilt, since the toggle already
            // shows the new state.
            _settingsService.ConfirmationTone = isOn;
        }

        private string GetPlayerFullName()
        {
            if (_profileService.Profile == null)
            {
                return Strings.SettingsOverview_NoProfile;
            }
            // Null names become empty parts. For example, a first name "Ann" with no last name
            // gives "Ann ", with a trailing space.
            return $"{_profileService.Profile?.FirstName} {_profileService.Profile?.LastName}";
        }

        /// <summary>
        /// Passes false so the permission is asked for again even after an earlier denial.
        /// </summary>
        public Task<bool> RequestCameraPermission()
        {
            return _platformHelperService.RequestCameraPermission(trackDenies: false);
        }
    }
}
