/*
 * Lists the supported languages as a single-selection settings list and marks the one whose
 * English culture name matches the current language. When a selection finishes, it shows a busy
 * indicator, applies the chosen culture and writes its display name into the settings row passed
 * in through Prepare. It then rebuilds the list so the texts appear in the new language. Prepare
 * must therefore run before any selection completes.
 */
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Base;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences
{
    public class LanguagesPreferenceViewModel : BasePreferenceViewModel<SettingsItemModel>
    {
        private readonly IProgressHudService _progressHudService;
        private readonly ILanguageService _languageService;
        private SettingsItemModel? _settingsItemModel;

        public LanguagesPreferenceViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IProgressHudService progressHudService,
            ILanguageService languageService) : base(eventService, navigationService)
        {
            _progressHudService = progressHudService;
            _languageService = languageService;
            ViewTitle = Strings.Settings_Language.ToUpper();
        }

        protected override SelectionType SelectionType => SelectionType.SingleSelection;

        protected override void InitializeSettingsModels()
        {
            // Without a current language, nothing is added and the list stays empty.
            if (_languageService.CurrentSelectedLanguage == null)
                return;

            foreach (var language in _languageService.SupportedLanguages)
            {
                SettingsModels.Add(new SettingsSelectableItemModel(
                    GetLanguageDisplayName(language),
                    _languageService.CurrentSelectedLanguage.CultureInfo.EnglishName == language.CultureInfo.EnglishName));
            }
        }

        protected override async Task DoOnSelectionChangedFinished(IList<SettingsSelectableItemModel> selectedModels)
        {
            await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
            // The chosen language is found by comparing display texts, so this relies on
            // GetLanguageDisplayName producing the same string as when the rows were built. Only
            // the first selected model is used, so at least one must be present.
            var selectedLanguage = _languageService.SupportedLanguages.FirstOrDefault(sl => GetLanguageDisplayName(sl).Equals(selectedModels.First().Text));
            _languageService.UpdateCurrent(selectedLanguage?.CultureInfo);
            // Updates the caller's settings row so the previous screen shows the new language
            // name.
            _settingsItemModel!.Value = GetLanguageDisplayName(selectedLanguage);

            // Strings are read again after UpdateCurrent, so the rebuilt rows and the title come
            // out in the chosen language.
            RefreshTexts();
            // delay for better visual
            await Task.Delay(TimeSpan.FromSeconds(0.5)).ConfigureAwait(true);
            _progressHudService.Dismiss();
        }

        public override void Prepare(SettingsItemModel parameter)
        {
            _settingsItemModel = parameter;
        }

        private string GetLanguageDisplayName(SupportedLanguage language)
        {
            // For example, a translated name "German" and a local name "Deutsch" give "German
            // (Deutsch)".
            return language.TranslatedName() + " (" + language.LocalName + ")";
        }

        private void RefreshTexts()
        {
            SettingsModels!.Clear();
            InitializeSettingsModels();
            ViewTitle = Strings.Settings_Language.ToUpper();
        }
    }
}
