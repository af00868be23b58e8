/*
 * Chooses the app's active culture from a saved setting, the device's preferred language, or a
 * fixed en-US fallback, limited to the entries of SupportedLanguages. The constructor resolves
 * DeviceLanguage and then runs OnInit, and both of OnInit's routes end in UpdateCurrent.
 * UpdateCurrent stores the chosen entry in _current and writes its name back to settings. It then
 * sets the default thread cultures and publishes will-change and did-change events on a background
 * task.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.Language;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class LanguageService : ILanguageService
    {
        private readonly IQuavitoEventService _eventService;
        private readonly ISettingsService _settingsService;
        private readonly IProgressHudService _hudService;
        private readonly ILogger<LanguageService> _logger;

        public LanguageService(IQuavitoEventService eventService,
                               ISettingsService settingsService,
                               IProgressHudService hudService,
                               IPlatformHelperService helperService,
                               ILogger<LanguageService> logger)
        {
            _eventService = eventService;
            _settingsService = settingsService;
            _hudService = hudService;
            _logger = logger;

            // DeviceLanguage is still null during this call, so a blank preferred language
            // resolves straight to DefaultCulture.
            DeviceLanguage = CheckAvailabilityReturnDeviceOrDefaultCultureIfCheckFails(helperService.PreferredLanguage());
            OnInit();
        }

        public CultureInfo DefaultCulture => new CultureInfo("en-US");
        public CultureInfo DeviceLanguage { get; }
        /// <summary>
        /// Builds a fresh list with new CultureInfo objects on every access, so all lookups here
        /// compare by Name rather than by reference.
        /// </summary>
        public List<SupportedLanguage> SupportedLanguages => Services.SupportedLanguages.GetSupportedLanguages();
        public CultureInfo Current => _current?.CultureInfo;
        public SupportedLanguage CurrentSelectedLanguage {
            // Prefers the entry named by the saved setting; an empty setting, or a name not in the
            // list, falls back to _current.
            get {
                var languageInfo = _settingsService.LanguageInfo;
                if (string.IsNullOrEmpty(languageInfo)) {
                    return _current;
                }

                var selectedLang = SupportedLanguages.FirstOrDefault(sl => sl.CultureInfo.Name == languageInfo);
                return selectedLang ?? _current;
            }
        }

        // Default to device language
        public void TrySetDeviceLanguage() => UpdateCurrent(DeviceLanguage, false);

        public void UpdateCurrent(CultureInfo newCulture, bool showHud = true) {
            // A null culture becomes a null name and takes the device-language fallback; an
            // unsupported one ends up as en-US.
            var newCultureInfo = CheckAvailabilityReturnDeviceOrDefaultCultureIfCheckFails(newCulture?.Name);

            // Skip updating if we already have the right language.
            if (newCultureInfo?.Name == Current?.Name) {
                return;
            }

            if (showHud) {
                var hudText = Strings.ResourceManager.GetString("UserInfo_SettingLanguage", newCulture);

                _hudService.Show(hudText?.ToUpper());
            }

            // Resolved names come only from the list or DefaultCulture (en-US, which is itself
            // listed), so this lookup finds an entry.
            _current = SupportedLanguages.FirstOrDefault(x => x.CultureInfo.Name == newCultureInfo.Name);
            _settingsService.LanguageInfo = _current?.CultureInfo.Name;
            CultureInfo.DefaultThreadCurrentCulture = newCultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = newCultureInfo;

            // Runs unawaited so the caller returns at once; with the 200 ms and 300 ms delays in
            // FireLanguageChangeEvents plus one second here, the HUD closes about 1.5 seconds
            // after the cultures switch.
            _ = Task.Run(async () =>
            {
                await FireLanguageChangeEvents();

                await Task.Delay(System.TimeSpan.FromSeconds(1)).ConfigureAwait(false);

                if (showHud) {
                    _hudService.Dismiss();
                }
            });
        }

        private async Task FireLanguageChangeEvents()
        {
            await Task.Delay(200).ConfigureAwait(false);

            _eventService.GetEvent<LanguageWillChangeEvent>().Publish();

            await Task.Delay(300).ConfigureAwait(false);
            _eventService.GetEvent<LanguageDidChangeEvent>().Publish();
        }

        private SupportedLanguage _current;

        public void OnInit() {
            var userDefinedLanguage = _settingsService.LanguageInfo;

            // Default language if none is defined
            if (string.IsNullOrWhiteSpace(userDefinedLanguage)) {
                TrySetDeviceLanguage();
                return;
            }

            // _current is null during the constructor, so the startup call passes showHud false.
            // For an unsupported saved name the lookup yields null, which sends UpdateCurrent down
            // the device-language fallback.
            if(_current == null || _current.CultureInfo.Name != userDefinedLanguage) {
                UpdateCurrent(SupportedLanguages.FirstOrDefault(x => x.CultureInfo.Name == userDefinedLanguage)?.CultureInfo, _current != null);
            }
        }

        public bool CheckAvailability(CultureInfo cultureInfo) {
            return SupportedLanguages.Any(x => x.CultureInfo.Name == cultureInfo.Name);
        }

        /// <summary>
        /// For a non-blank name, an exact match is tried first, then the first entry sharing the
        /// two-letter prefix (de-AT becomes de-DE). Otherwise the result is en-US with
        /// TranslateParameter switched off (pt-BR, for example).
        /// </summary>
        private CultureInfo CheckAvailabilityReturnDeviceOrDefaultCultureIfCheckFails(string checkCulture) {
            if (string.IsNullOrWhiteSpace(checkCulture)) {
                _logger.LogWarning("Can not update to {Culture}, language not supported", checkCulture);
                if (_settingsService != null) {
                    _settingsService.TranslateParameter = false;
                }

                if (DeviceLanguage == null) {
                    return DefaultCulture;
                }

                // The device language is tried exactly, then by its first two letters as a
                // substring; zh-HK, for instance, matches zh-CN because that entry comes first.
                return SupportedLanguages.FirstOrDefault(x => x.CultureInfo.Name == DeviceLanguage.Name)?.CultureInfo ??
                    SupportedLanguages.FirstOrDefault(x => x.CultureInfo.Name.Contains(DeviceLanguage.Name.Remove(2)))?.CultureInfo ??
                    DefaultCulture;
            }

            {
                var lang = SupportedLanguages.FirstOrDefault(x => x.CultureInfo.Name == checkCulture);
                if (lang != null) {
                    return lang.CultureInfo;
                }
            }

            {
                var lang = SupportedLanguages.FirstOrDefault(x => x.CultureInfo.Name.Substring(0, 2).ToLower().Contains(checkCulture.Substring(0, 2).ToLower()));
                if (lang != null) {
                    return lang.CultureInfo;
                }
            }

            _logger.LogWarning("Can not update to {Culture}, language not supported", checkCulture);
            if (_settingsService != null) {
                _settingsService.TranslateParameter = false;
            }

            return DefaultCulture;
        }
    }
}
