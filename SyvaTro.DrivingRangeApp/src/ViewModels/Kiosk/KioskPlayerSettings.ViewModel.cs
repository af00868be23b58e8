/*
 * Builds and drives a kiosk settings screen made of collapsible sections of selectable items. The
 * settings view model rebuilds its whole Settings list from the unit, language, settings and audio
 * services whenever InitSettings runs: on initialize, on a language-change event, on a demo-mode
 * change, after a unit pick, when the tablet flag changes and after debug mode is enabled. A tap
 * arrives through SelectionChangedCommand, which finds the owning section and flips selection
 * under single- or multi-select rules. It then saves voiceover choices (capped at three), updates
 * the section's summary Value and finally runs the item's own Action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Serilog;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

namespace SyvaTro.DrivingRangeApp.ViewModels.Kiosk
{
    /// <summary>
    /// A section header that is also the list of its items: every IList member forwards to Items,
    /// so adding through the section and adding through Items change the same list, and collection
    /// initializers work on a section.
    /// </summary>
    public class KioskSettingsSection : MvxNotifyPropertyChanged, IList<KioskPlayerSettingsItem>
    {
        private bool _isCollapsed;
        private string _title;
        private string _value;
        private bool _onOffState;
        
        public IList<KioskPlayerSettingsItem> Items { get; }

        public KioskSettingsSection(
            string title, 
            string value, 
            string testIdentifierSuffix, 
            bool multiSelect = false, 
            bool audioType = false,
            Action<bool> onOffAction = null,
            bool onOffInitialState = false)
        {
            // Makes this section's property-change notifications go out on the UI thread.
            ShouldAlwaysRaiseInpcOnUserInterfaceThread(true);
            Items = new List<KioskPlayerSettingsItem>();
            MultiSelect = multiSelect;
            Title = title;
            Value = value;
            TestIdentifierSuffix = testIdentifierSuffix;
            AudioType = audioType;
            // OnOffState is set while OnOffAction is still null, so building a section with an
            // initial state of true does not write that value back to the settings service;
            // setting the action first would trigger that write during construction.
            OnOffState = onOffInitialState;
            OnOffAction = onOffAction;
        }

        public string TestIdentifierSuffix { get; set; }

        public bool MultiSelect
        {
            get; set;
        }

        public bool IsCollapsed
        {
            get => _isCollapsed;
            set => SetProperty(ref _isCollapsed, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Value
        {
            get => _value;
            set
            {
                // Unlike Title, Value raises a notification even when the new text equals the old,
                // so re-assigning the same summary still refreshes the view.
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        public bool AudioType
        {
            get;
            set;
        }

        public bool OnOffState
        {
            get => _onOffState;
            // The callback runs only when the state actually changes, so setting the same value
            // twice calls OnOffAction once.
            set => SetProperty(ref _onOffState, value, () =>
            {
                OnOffAction?.Invoke(_onOffState);
            });
        }

        /// <summary>
        /// In InitSettings only the confirmation-tone section is given an action, so only it
        /// reports true here.
        /// </summary>
        public bool HasOnOffAction => OnOffAction != null;

        public Action<bool> OnOffAction
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }

        public int Count => Items.Count;

        public bool IsReadOnly => Items.IsReadOnly;

        public KioskPlayerSettingsItem this[int index]
        {
            get => Items[index];

            set => Items[index] = value;
        }

        public int IndexOf(KioskPlayerSettingsItem item) => Items.IndexOf(item);

        public void Insert(int index, KioskPlayerSettingsItem item) => Items.Insert(index, item);

        public void RemoveAt(int index) => Items.RemoveAt(index);

        public void Add(KioskPlayerSettingsItem item) => Items.Add(item);
        
        public void Clear() => Items.Clear();

        public bool Contains(KioskPlayerSettingsItem item) => Items.Contains(item);

        public void CopyTo(KioskPlayerSettingsItem[] array, int arrayIndex) => Items.CopyTo(array, arrayIndex);

        public bool Remove(KioskPlayerSettingsItem item) => Items.Remove(item);

        public IEnumerator<KioskPlayerSettingsItem> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class KioskPlayerSettingsItem : MvxNotifyPropertyChanged
    {
        private bool _selected;
        private bool _isLoading;

        public string Identifier { get; set; }
        
        public string Title { get; set; }
        public Action Action { get; set; }
        
        public string TestIdentifierSuffix { get; set; }
        
        public bool Selected
        {
            // While IsLoading is true this reads false even if the stored flag is set; the stored
            // flag shows again once loading clears.
            get => !IsLoading && _selected;
            set => SetProperty(ref _selected, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
                // Selected is derived from IsLoading, so both notifications are needed for bound
                // views to update.
                RaisePropertyChanged(() => Selected);
            }
        }
    }

    /// <summary>
    /// Settings tab for the kiosk: it owns the section list, handles taps, loads the legal HTML
    /// texts and offers a hidden debug-mode toggle.
    /// </summary>
    public class KioskPlayerSettingsViewModel : BaseViewPagerChildViewModel
    {
        private readonly ISystemInfoService _systemInfo;
        private readonly IDebugService _debugService;
        private readonly ISettingsService _settingsService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly ISharedAudioService _sharedAudioService;
        private readonly IUserInteraction _userInteraction;
        private readonly IUnitSystemInfoService _unitSystemInfoService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly ILanguageService _languageService;

        /// <summary>
        /// Both HTML fields stay null until LoadHtml's requests return a result; until then the
        /// navigation commands pass a null HtmlSource.
        /// </summary>
        private string _htmlSourcePrivacy;
        private string _htmlSourceTerms;

        private bool _isTablet;
        private bool _isLoading;

        public KioskPlayerSettingsViewModel(
            IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            ISystemInfoService systemInfo,
            IDebugService debugService,
            ISettingsService settingsService,
            IDebugSettingsService debugSettingsService,
            ISharedAudioService sharedAudioService,
            IUserInteraction userInteraction,
            IUnitSystemInfoService unitSystemInfoService,
            ILanguageService languageService,
            IProgressHudService hudService,
            IPlatformHelperService platformHelperService) : base(eventService, navigationService)
        {
            _systemInfo = systemInfo;
            _debugService = debugService;
            _settingsService = settingsService;
            _debugSettingsService = debugSettingsService;
            _sharedAudioService = sharedAudioService;
            _userInteraction = userInteraction;
            _unitSystemInfoService = unitSystemInfoService;
            ProgressHudService = hudService;
            _platformHelperService = platformHelperService;
            _languageService = languageService;

            SelectionChangedCommand = new MvxCommand<KioskPlayerSettingsItem>(DoSelectionChangedCommand);
            // The lambda reads _htmlSourceTerms when the command runs rather than when it is
            // built, so it picks up text that LoadHtml stores later.
            ShowTermsAndConditions = new MvxAsyncCommand(() => NavigationService.Navigate<TermsAndConditionsDetailsViewModel, TermsAndConditionsDetailsParameter>(new TermsAndConditionsDetailsParameter
            {
                Page = TermsAndConditionsDetailsParameterPage.SettingsTermsAndConditions,
                HtmlSource = _htmlSourceTerms
            }));
            ShowPrivacyNotice = new MvxAsyncCommand(() =>
                NavigationService.Navigate<TermsAndConditionsDetailsViewModel, TermsAndConditionsDetailsParameter>(
                    new TermsAndConditionsDetailsParameter
                    {
                        Page = TermsAndConditionsDetailsParameterPage.SettingsPrivacyNotice,
                        HtmlSource = _htmlSourcePrivacy
                    }));
            ShowOpenSourceLibraries =
                new MvxAsyncCommand(() => NavigationService.Navigate<OssLibrariesViewModel>());
        }

        protected override void OnLanguageWillChangeEvent()
        {
            base.OnLanguageWillChangeEvent();
            // Rebuilds every section so titles and values taken from Strings and the language
            // service are read again.
            InitSettings();
        }

        public override Task Initialize()
        {
            InitSettings();

            // Initialize does not wait for the downloads, so the HTML fields may still be null
            // while the screen is already shown.
            LoadHtml();

            return base.Initialize();
        }

        protected override void OnDemoModeActivationChange(bool enabled)
        {
            base.OnDemoModeActivationChange(enabled);

            InitSettings();
        }
        
        private async Task LoadHtml()
        {
            // The endpoint paths are appended directly, so the base URL has to end with a slash,
            // as the fallback does.
            var portal = _settingsService.PortalBaseUrl?.ToString() ?? "https://portal.example/";
            // A null result leaves the privacy text as it was; the terms request only starts after
            // this one has finished.
            var privacyNotice = await HttpClientHelper.GetListAsync<Models.TermsAndConditions.TermsAndConditions>(portal + "api/properties/GetPrivacyPolicy", 10);
            if (privacyNotice != null)
            {
                _htmlSourcePrivacy = privacyNotice.Value;
            }
            
            var termsAndConditions = await HttpClientHelper.GetListAsync<Models.TermsAndConditions.TermsAndConditions>(portal + "api/properties/GetTermsAndConditions", 10);
            if (termsAndConditions != null)
            {
                _htmlSourceTerms = termsAndConditions.Value;
            }
        }
        
        /// <summary>
        /// Shows the HUD, switches the current unit, rebuilds the sections so the unit section
        /// shows the new choice, then keeps the HUD up for a fixed three seconds before dismissing
        /// it.
        /// </summary>
        private async Task SelectUnit(UnitSystemInfo unit)
        {
            await this.ProgressHudService.ShowAsync(status: Strings.LoadingView_LoadingText);
            _unitSystemInfoService.Current = unit;
            InitSettings();
            await Task.Delay(TimeSpan.FromSeconds(3));
            this.ProgressHudService.Dismiss();
        }
                
        /// <summary>
        /// Always creates fresh section and item objects, so selection state is taken again from
        /// the services rather than from previous items. The section order is units, then language
        /// (only when a current language exists), then confirmation tone, then voiceover.
        /// </summary>
        private void InitSettings()
        {
            List<KioskSettingsSection> settings = new List<KioskSettingsSection>();

            var unitSection = new KioskSettingsSection(
                Strings.PlayerSettingsUnits, 
                _unitSystemInfoService.Current.DisplayName,
                "Section_Header_Text_Units");
            // One item per supported unit; the item counts as selected when it is the same as
            // Current by ==.
            foreach (var unit in _unitSystemInfoService.Supported)
            {
                var item = new KioskPlayerSettingsItem
                {
                    Title = unit.DisplayName,
                    Selected = _unitSystemInfoService.Current == unit,
                    TestIdentifierSuffix = unit.TestIdentifierSurfix,
                    Action = () => SelectUnit(unit), 
                };
                unitSection.Add(item);
            }
            settings.Add(unitSection);

            // With no current language the whole language section is left out.
            if (_languageService.CurrentSelectedLanguage != null)
            {
                var languageSection = new KioskSettingsSection(
                    Strings.Settings_Language,
                    _languageService.CurrentSelectedLanguage.TranslatedName() + " (" +
                        _languageService.CurrentSelectedLanguage.LocalName + ")",
                    "Section_Header_Text_Language");
                foreach (var languange in _languageService.SupportedLanguages)
                {
                    languageSection.Add(
                        new KioskPlayerSettingsItem {
                            Title = languange.TranslatedName() + " (" + languange.LocalName + ")",
                            Selected = _languageService.CurrentSelectedLanguage.CultureInfo.EnglishName ==
                                       languange.CultureInfo.EnglishName,
                            Action = () => _languageService.UpdateCurrent(languange.CultureInfo, true),
                            TestIdentifierSuffix = languange.TestIdentifierSuffix
                        }
                    );
                }
                settings.Add(languageSection);
            }
            
            // This section has no items and an empty Value; toggling its OnOffState writes
            // ConfirmationTone straight to the settings service.
            settings.Add(new KioskSettingsSection(
                Strings.PlayerSettingsConfirmationTone, 
                "",
                "Section_Header_Text_ConfirmationTone", audioType: true, onOffAction: on => _settingsService.ConfirmationTone = on, onOffInitialState: _settingsService.ConfirmationTone));
            // A null stored list is treated as empty; otherwise this is whatever list object the
            // service returns.
            var selectedVoiceoverTypes = _settingsService.VoiceOverTypes ?? new List<string>();
            // The two true arguments make the section multi-select and mark it as the audio
            // section that DoSelectionChangedCommand treats specially; the items below are added
            // through the section's own Add.
            var voiceOverSection = new KioskSettingsSection(Strings.PlayerSettingsVoiceover, SelectedVoiceoverTypes(selectedVoiceoverTypes), "Section_Header_Text_VoiceOver", true, true)
            {
                new KioskPlayerSettingsItem
                {
                    // Identifier is the measurement key saved in VoiceOverTypes, and Title is the
                    // spoken text produced for that same key.
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("CarryActual"),
                    Identifier = "CarryActual",
                    Selected = selectedVoiceoverTypes.Contains("CarryActual")
                },
                new KioskPlayerSettingsItem
                {
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("Total"),
                    Identifier = "Total",
                    Selected = selectedVoiceoverTypes.Contains("Total")
                },
                new KioskPlayerSettingsItem
                {
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("BallSpeed"),
                    Identifier = "BallSpeed",
                    Selected = selectedVoiceoverTypes.Contains("BallSpeed")
                },
                new KioskPlayerSettingsItem
                {
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("MaxHeight"),
                    Identifier = "MaxHeight",
                    Selected = selectedVoiceoverTypes.Contains("MaxHeight")
                },
                new KioskPlayerSettingsItem
                {
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("LaunchAngle"),
                    Identifier = "LaunchAngle",
                    Selected = selectedVoiceoverTypes.Contains("LaunchAngle")
                },
                new KioskPlayerSettingsItem
                {
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("LaunchDirection"),
                    Identifier = "LaunchDirection",
                    Selected = selectedVoiceoverTypes.Contains("LaunchDirection")
                },
                new KioskPlayerSettingsItem
                {
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("CarrySideActual"),
                    Identifier = "CarrySideActual",
                    Selected = selectedVoiceoverTypes.Contains("CarrySideActual")
                },
                new KioskPlayerSettingsItem 
                {
                    Title = _sharedAudioService.MeasurementParameterToSpeakoutText("TargetDistance"),
                    Identifier = "TargetDistance",
                    Selected = selectedVoiceoverTypes.Contains("TargetDistance")
                }
            };
            
            settings.Add(voiceOverSection);

            // The list is replaced as a whole, so the view must rebind from the Settings
            // notification rather than observe changes to the collection.
            Settings = settings;

            RaisePropertyChanged(() => Settings);
            RaisePropertyChanged(() => VersionNumber);
            RaisePropertyChanged(() => Title);
        }

        /// <summary>
        /// Returns the voiceover summary shown as the section value. No types gives the "none"
        /// text. On a tablet with at most three types, all spoken names are joined with commas.
        /// Otherwise only the first name is used. If that name has a space or there is one type,
        /// see below. Example on a phone: [Total, BallSpeed, MaxHeight] with a first name of
        /// "Total" gives "Total" plus the more-selected text with count 2.
        /// </summary>
        private string SelectedVoiceoverTypes(List<string> voiceOverTypes)
        {
            if (voiceOverTypes == null || !voiceOverTypes.Any())
            {
                return Strings.PlayerSettingsNone;
            }
            
            if (voiceOverTypes.Count <= 3 && IsTablet)
            {
                return string.Join(", ",
                    voiceOverTypes.Select(t => _sharedAudioService.MeasurementParameterToSpeakoutText(t)));
            }
            
            var firstVoiceOverTypeTranslated = voiceOverTypes.Take(1)
                .Select(t => _sharedAudioService.MeasurementParameterToSpeakoutText(t)).ToList();

            // A first name containing a space always falls back to the count text, even when only
            // one type is selected.
            if (firstVoiceOverTypeTranslated.First().Contains(" "))
            {
                return Strings.VoiceOverTypesSelected.TranslateFormat("count", voiceOverTypes.Count.ToString());
            }

            if (voiceOverTypes.Count == 1)
            {
                return firstVoiceOverTypeTranslated.First() ?? "";
            }

            // A first name of 15 or more characters also falls back to the count text, keeping the
            // summary short.
            if (firstVoiceOverTypeTranslated.First().Length >= 15)
            {
                return Strings.VoiceOverTypesSelected.TranslateFormat("count", voiceOverTypes.Count.ToString());
            }

            return firstVoiceOverTypeTranslated.First() + " " +
                   Strings.VoiceOverTypesMoreSelected.TranslateFormat("count", (voiceOverTypes.Count - 1).ToString());
        }

        public IProgressHudService ProgressHudService { get; }

        public override string Title => Strings.SettingsText;
        public override string TestIdentifier => "ProfileTab_TabSettingsID";
        public override string LogoNormal => "";
        public override string LogoSelected => "";

        /// <summary>
        /// Re-raised by InitSettings so the version text follows a language change.
        /// </summary>
        public string VersionNumber => Strings.PlayerSettingsVersion.TranslateFormat("version", _systemInfo.AppVersionFull);

        public bool IsTablet
        {
            get => _isTablet;
            // The voiceover summary depends on IsTablet, so a change rebuilds all sections.
            set => SetProperty(ref _isTablet, value, () => InitSettings());
        }

        public List<KioskSettingsSection> Settings { get; private set; }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public IMvxCommand SelectionChangedCommand { get; }

        /// <summary>
        /// In multi-select the tapped item is flipped. In single-select the first selected item is
        /// cleared and the tapped one is set, so tapping the already selected item leaves it
        /// selected.
        /// </summary>
        private void ToggleSelection(KioskPlayerSettingsItem item, KioskSettingsSection section)
        {
            if (section.MultiSelect)
            {
                item.Selected = !item.Selected;
            }
            else
            {
                section.FirstOrDefault(i => i.Selected)?.Let(i => i.Selected = false);
                item.Selected = true;
            }
        }

        /// <summary>
        /// Returns the new voiceover list after a tap, keeping at most three entries. Adding a
        /// fourth drops and unchecks the oldest one. Example: [CarryActual, Total, BallSpeed] plus
        /// LaunchAngle gives [Total, BallSpeed, LaunchAngle], and the CarryActual item becomes
        /// unchecked. The list may be the very object the settings service returned, and it is
        /// changed in place.
        /// </summary>
        private List<string> GetVoiceOverTypes(KioskPlayerSettingsItem item, KioskSettingsSection section)
        {
            var types = _settingsService.VoiceOverTypes ?? new List<string>();
            if (item.Selected)
            {
                if (types.Count == 3)
                {
                    // Single throws unless exactly one item in the section has the stored
                    // identifier.
                    section.Items.Single(x => x.Identifier == types[0]).Selected = false;
                    types.RemoveAt(0);
                }

                types.Add(item.Identifier);
            }
            else
            {
                // Removing an identifier that is not in the list changes nothing.
                types.Remove(item.Identifier);
            }

            return types;
        }
        
        private void DoSelectionChangedCommand(KioskPlayerSettingsItem item)
        {
            // First throws when no section holds the item, for example an item from a Settings
            // list that a later rebuild replaced.
            var section = Settings.First(s => s.Items.Contains(item));

            ToggleSelection(item, section);

            if (section.AudioType)
            {
                // Keeps the voiceover section expanded after each change.
                section.IsCollapsed = false;
                var types = GetVoiceOverTypes(item, section);
                _settingsService.VoiceOverTypes = types;
                // Unchecks every item whose identifier is not in the saved list, so the checkboxes
                // match what was stored; ToList copies the matches before the loop changes them.
                foreach (var other in section.Items.Where(i => !types.Contains(i.Identifier)).ToList())
                {
                    other.Selected = false;
                }
                section.Value = SelectedVoiceoverTypes(types);
            }
            else
            {
                section.Value = item.Title;
            }

            // The item's Action runs after selection and Value are updated; for a unit item this
            // starts SelectUnit, which rebuilds Settings.
            item.Action?.Invoke();

            // On Android the whole Settings list is re-raised after a tap; other platforms rely
            // only on the item and section notifications.
            if (_platformHelperService.Platform == Platform.Android)
            {
                RaisePropertyChanged(() => Settings);
            }
        }
        
        /// <summary>
        /// A new command is created on each read. If debug is on, the user is asked to confirm
        /// turning it off. Otherwise Enable is called and the flag is checked again: if it is on,
        /// the sections are rebuilt and a success alert is shown; if it stays off, the login alert
        /// is shown.
        /// </summary>
        public IMvxCommand EnableDebugCommand => new MvxCommand(() =>
        {
            if (_debugSettingsService.IsDebugEnabled)
            {
                _userInteraction.Confirm("Are you sure you want to disable debug mode?", () =>
                {
                    _debugService.Disable();
                    _userInteraction.Alert("Debug mode disabled.", title: "Debug mode");
                }, "Debug mode is already enabled", Strings.Affirmation, Strings.Negation);
            }
            else
            {
                _debugService.Enable();

                if (_debugSettingsService.IsDebugEnabled)
                {
                    InitSettings();
                    _userInteraction.Alert("You enabled debug mode!\nHave fun....", title: "Debug mode");
                }
                else
                {
                    _userInteraction.Alert("You need to be logged in!", title: "Debug mode");
                }
            }
        });
        
        public MvxAsyncCommand ShowTermsAndConditions { get; }

        public MvxAsyncCommand ShowOpenSourceLibraries { get; }
        public MvxAsyncCommand ShowPrivacyNotice { get; }
    }
}
