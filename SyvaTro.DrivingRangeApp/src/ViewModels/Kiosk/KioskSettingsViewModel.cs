/*
 * Backs the kiosk settings panel. The constructor builds one selectable entry for each supported
 * unit system and each supported language, marks the current ones and creates the panel's
 * commands. Picking a unit or language does nothing if it is already current; otherwise it updates
 * the service and sets IsSelected on the existing entries in place. Localized labels are computed
 * on each read, so after a language change their property names are raised for bindings to
 * re-read. Clearing the bay resets it in the session, navigation and settings services together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Kiosk
{
    public class KioskSettingsViewModel : MvxNotifyPropertyChanged
    {
        #region Fields

        private readonly IUnitSystemInfoService _unitSystemInfoService;
        private readonly ILanguageService _languageService;
        private readonly IProgressHudService _progressHudService;
        private readonly INavigationFlowService _navigationFlowService;
        private readonly ISettingsService _settingsService;
        private readonly ISystemInfoService _systemInfo;
        private readonly ISessionService _sessionService;

        #endregion
        #region Properties

        public List<KioskSettingsItem> UnitsItems { get; private set; }
        public List<KioskSettingsItem> LanguagesItems { get; private set; }

        public MvxAsyncCommand<KioskSettingsItem> UnitClickCommand { get; }
        public MvxAsyncCommand<KioskSettingsItem> LanguageClickCommand { get; }
        public MvxAsyncCommand CloseCommand { get; }
        public MvxCommand ClearBayCommand { get; }

        public string UnitsText => Strings.PlayerSettingsUnits;
        public string LanguagesText => Strings.Settings_Language;
        /// <summary>
        /// CloseCommand calls this directly with no null check, so it must be set before the close
        /// button can be used.
        /// </summary>
        public Action OnSettingsClosed { get; set; }

        #endregion
        #region Constructor
        public KioskSettingsViewModel(IUnitSystemInfoService unitSystemInfoService, ILanguageService languageService, IProgressHudService progressHudService, INavigationFlowService navigationFlowService, ISettingsService settingsService, ISystemInfoService systemInfo, ISessionService sessionService)
        {
            _unitSystemInfoService = unitSystemInfoService;
            _languageService = languageService;
            _progressHudService = progressHudService;
            _navigationFlowService = navigationFlowService;
            _settingsService = settingsService;
            _systemInfo = systemInfo;
            _sessionService = sessionService;

            UnitClickCommand = new MvxAsyncCommand<KioskSettingsItem>(OnUnitClickedCommand);
            LanguageClickCommand = new MvxAsyncCommand<KioskSettingsItem>(OnLanguageClickedCommand);
            CloseCommand = new MvxAsyncCommand(OnSettingsClosedCommand);
            ClearBayCommand = new MvxCommand(OnClearBayCommand);

            // The lists are built only here; later clicks replace nothing, so SetLanguagesFlags
            // and the refresh methods work on these same entries.
            SetupUnitsItems();
            SetupLanguagesItems();
            RaisePropertyChanged(() => VersionNumber);
        }
        #endregion
        #region Public
        /// <summary>
        /// Falls back to the localized no-bay text when no bay was last selected, which is what the
        /// label shows after ClearBayCommand.
        /// </summary>
        public string BayName => _navigationFlowService.LastSelectedBay?.Bay.Name ?? Strings.Kiosk_NoBaySelected;

        public string VersionNumber => GetVersionNumber();
        #endregion
        #region Private

        /// <summary>
        /// Each part is added with AppendLine, so the text ends with a line break; the build line
        /// is added only when the setting is non-empty and not "0.0.000", giving two lines instead
        /// of one.
        /// </summary>
        private string GetVersionNumber()
        {
            StringBuilder versionText = new StringBuilder();
            string version = _systemInfo.AppVersionFull;
            versionText.AppendLine(Strings.PlayerSettingsVersion.TranslateFormat("version", version));
            if (!string.IsNullOrEmpty(_settingsService.CurrentIxtaNiaXamarinBuild)
                && _settingsService.CurrentIxtaNiaXamarinBuild != "0.0.000")
            {
                versionText.AppendLine("PE Build: " + _settingsService.CurrentIxtaNiaXamarinBuild);
            }

            return versionText.ToString();
        }

        /// <summary>
        /// All three places that hold the bay are cleared, then BayName is raised; with
        /// LastSelectedBay null it reads the no-bay text.
        /// </summary>
        private void OnClearBayCommand()
        {
            _sessionService.SetCurrentBay(null);
            _navigationFlowService.LastSelectedBay = null;
            _settingsService.KioskLastSelectedBay = null;
            UpdateBayName();
        }

        /// <summary>
        /// BayName reads the navigation service on demand and has no notification of its own, so
        /// this must be called whenever the selected bay changes elsewhere.
        /// </summary>
        public void UpdateBayName()
        {
            RaisePropertyChanged(() => BayName);
        }

        /// <summary>
        /// These getters read Strings on each access, so raising them makes bindings pick up the
        /// new language; the entry titles are not re-read.
        /// </summary>
        private void OnLanguageDidChanged()
        {
            RaisePropertyChanged(() => UnitsText);
            RaisePropertyChanged(() => LanguagesText);
            RaisePropertyChanged(() => BayName);
            RaisePropertyChanged(() => VersionNumber);
        }

        /// <summary>
        /// DisplayName serves as both the label and the key that OnUnitClickedCommand and
        /// RefreshUnitsList match on.
        /// </summary>
        private void SetupUnitsItems()
        {
            List<KioskSettingsItem> settingsItems = new List<KioskSettingsItem>();
            foreach (var supported in _unitSystemInfoService.Supported)
            {
                settingsItems.Add(new KioskSettingsItem
                {
                    Title = supported.DisplayName,
                    IsSelected = supported == _unitSystemInfoService.Current
                });
            }

            UnitsItems = settingsItems;
        }

        /// <summary>
        /// LanguageCode keeps the full IETF tag used for matching on click, while Title, derived
        /// from it, is what SetLanguagesFlags matches against flag keys.
        /// </summary>
        private void SetupLanguagesItems()
        {
            List<KioskSettingsItem> settingsItems = new List<KioskSettingsItem>();
            foreach (var supported in _languageService.SupportedLanguages)
            {
                var item = new KioskSettingsItem
                {
                    LanguageCode = supported.CultureInfo.IetfLanguageTag,
                    IsSelected = (_languageService.CurrentSelectedLanguage.LanguageCode == supported.LanguageCode),
                    Title = supported.CultureInfo.IetfLanguageTag.LanguageCode()
                };
                settingsItems.Add(item);
            }
            LanguagesItems = settingsItems;
        }

        private async Task OnUnitClickedCommand(KioskSettingsItem kioskSettingsItem)
        {
            // Clicking the current unit returns before the progress HUD is shown; this check is
            // case-sensitive, while RefreshUnitsList ignores case.
            if (_unitSystemInfoService.Current.DisplayName.Equals(kioskSettingsItem.Title))
            {
                return;
            }

            await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
            _unitSystemInfoService.Current = _unitSystemInfoService.Supported.First(n => n.DisplayName == kioskSettingsItem.Title);

            RefreshUnitsList();
            // The HUD stays up for a fixed three seconds after the change, however long the change
            // itself took.
            await Task.Delay(TimeSpan.FromSeconds(3));
            _progressHudService.Dismiss();
        }
        private Task OnLanguageClickedCommand(KioskSettingsItem kioskSettingsItem)
        {
            if (string.Equals(_languageService.Current.IetfLanguageTag, kioskSettingsItem.LanguageCode, StringComparison.OrdinalIgnoreCase))
            {
                return Task.CompletedTask;
            }

            // The language is looked up by exact IETF tag, whereas the check above ignores case;
            // the selection flags and labels are refreshed only after UpdateCurrent, so they read
            // the new language.
            _languageService.UpdateCurrent(_languageService.SupportedLanguages.First(l => l.CultureInfo.IetfLanguageTag == kioskSettingsItem.LanguageCode).CultureInfo, true);
            RefreshLanguagesList();
            OnLanguageDidChanged();

            return Task.CompletedTask;
        }

        private Task OnSettingsClosedCommand()
        {
            OnSettingsClosed();
            return Task.CompletedTask;
        }

        private void RefreshUnitsList()
        {
            UnitsItems.ForEach(u =>
            {
                u.IsSelected = string.Equals(u.Title, _unitSystemInfoService.Current.DisplayName, StringComparison.InvariantCultureIgnoreCase);
            });
        }

        private void RefreshLanguagesList()
        {
            LanguagesItems.ForEach(l =>
            {
                l.IsSelected = string.Equals(_languageService.CurrentSelectedLanguage.CultureInfo.IetfLanguageTag, l.LanguageCode, StringComparison.InvariantCultureIgnoreCase);
            });
        }

        /// <summary>
        /// Each language Title must have a key that matches it regardless of case, or First throws
        /// InvalidOperationException; extra keys are ignored, and the matched int becomes the
        /// entry's ImageResource.
        /// </summary>
        public void SetLanguagesFlags(Dictionary<string, int> languagesFlags)
        {
            LanguagesItems.ForEach(l =>
            {
                l.ImageResource = languagesFlags.First(f => string.Equals(f.Key, l.Title, StringComparison.InvariantCultureIgnoreCase)).Value;
            });
        }

        #endregion
    }
}
