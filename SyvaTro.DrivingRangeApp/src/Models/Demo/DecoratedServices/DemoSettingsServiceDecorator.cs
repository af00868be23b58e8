/*
 * Wraps a persisted ISettingsService so that, while demo mode is enabled, account, token, session
 * and some preference values are read and written in memory instead. Each such property checks
 * DemoService.Enabled on every access, so toggling the mode reroutes reads and writes at once
 * without copying values back. The demo service is resolved lazily from the MvvmCross container.
 * Its EnabledChanged event reseeds the voice-over, tone and unit fields from the wrapped service,
 * or resets the demo fields when demo is switched off. Settings without a demo field, such as the
 * base URLs and kiosk values, go to the wrapped service in both modes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices
{
    public class DemoSettingsServiceDecorator : ISettingsService
    {
        /// <summary>
        /// The real settings: they receive every read and write when demo is off, and they supply
        /// the starting voice-over, tone and unit values for demo mode.
        /// </summary>
        private readonly ISettingsService _decoratedService;

        #region Dummy fields

        /// <summary>
        /// Demo tokens live only here, so a sign-in during demo never replaces the stored tokens of
        /// the real account.
        /// </summary>
        private string _accessToken;

        private string _refreshToken;

        #endregion
        
        private IDemoService _demoService;

        /// <summary>
        /// The first access resolves the service and subscribes to EnabledChanged; later accesses
        /// return the cached instance, so the handler is attached once. Mode changes raised before
        /// any property has touched DemoService are not observed.
        /// </summary>
        private IDemoService DemoService
        {
            get
            {
                if (_demoService != null)
                {
                    return _demoService;
                }

                _demoService = Mvx.IoCProvider.Resolve<IDemoService>();
                _demoService.EnabledChanged += DemoServiceOnEnabledChanged;
                return _demoService;
            }
        }

        /// <summary>
        /// Last value seen by DemoServiceOnEnabledChanged, starting false; it lets a repeated
        /// enable skip reseeding.
        /// </summary>
        private bool _demoEnabled;
        public DemoSettingsServiceDecorator(ISettingsService decoratedService)
        {
            _decoratedService = decoratedService;
            // Puts the demo fields into their starting state at once, which reads the wrapped
            // service's preferences during construction.
            Reset();
        }

        private string _accountId;    

        private DateTimeOffset _accessTokenExpiration;

        private bool _temporaryAccount;

        private Link _temporaryAccountMergeLink;

        private List<string> _voiceOverTypes;

        private bool _confirmationTone;

        private string _unitSystemInfoCode;    

        private string _currentCourseMd5;

        private SettingsProfile _profile;

        private bool _normalized;

        private string _currentActivityId;

        private Dictionary<string, List<TemporaryToken>> _gameGuestSessionTokens;

        private string _languageInfo;

        private bool _translateParameter;

        /// <summary>
        /// Clears the demo account and session state so one demo run leaves nothing for the next.
        /// The guest token map becomes a new empty dictionary and TranslateParameter goes back to
        /// true, then the preference fields are reseeded.
        /// </summary>
        private void Reset()
        {
            _accountId = null;
            _accessToken = null;
            _refreshToken = null;
            _accessTokenExpiration = default;
            _temporaryAccount = false;
            _temporaryAccountMergeLink = null;
            _currentCourseMd5 = null;
            _profile = null;
            _normalized = false;
            _currentActivityId = null;
            _gameGuestSessionTokens = new Dictionary<string, List<TemporaryToken>>();
            _languageInfo = null;
            // Demo mode starts with translation turned on, whatever the user's stored choice is.
            _translateParameter = true;

            SetDemoSettingsFromUserSettings();
        }

        /// <summary>
        /// Only these three preferences start from the user's values; every other demo field starts
        /// empty or at its default.
        /// </summary>
        private void SetDemoSettingsFromUserSettings()
        {
            _voiceOverTypes = _decoratedService.VoiceOverTypes;
            _confirmationTone = _decoratedService.ConfirmationTone;
            _unitSystemInfoCode = _decoratedService.UnitSystemInfoCode;
        }

        /// <summary>
        /// Trace: enabled true while _demoEnabled is false reseeds the preferences; a second true
        /// returns early and keeps any demo edits; false runs Reset.
        /// </summary>
        private void DemoServiceOnEnabledChanged(object sender, bool enabled)
        {
            try
            {
                if (enabled)
                {
                    if (_demoEnabled)
                    {
                        return;
                    }

                    SetDemoSettingsFromUserSettings();
                }
                else
                {
                    Reset();
                }
            }
            finally
            {
                // Runs on every path, including the early return and a throwing Reset, so the next
                // event compares against the state that was requested.
                _demoEnabled = enabled;
            }
        }

        /// <summary>
        /// Kiosk settings, base URLs and the other plain pass-through properties go straight to the
        /// wrapped service in both modes, so demo changes to them are not isolated.
        /// </summary>
        public int KioskInactivityTimeOutSeconds
        {
            get => _decoratedService.KioskInactivityTimeOutSeconds;
            set => _decoratedService.KioskInactivityTimeOutSeconds = value;
        }

        /// <summary>
        /// While demo is on, this returns the in-memory pair, both null after Reset until
        /// SetAccessTokens is called.
        /// </summary>
        public Task<(string accessToken, string refreshToken)> GetAccessTokens()
        {
            if (DemoService.Enabled)
            {
                return Task.FromResult((_accessToken, _refreshToken));
            }

            return _decoratedService.GetAccessTokens();
        }

        public Task SetAccessTokens(string accessToken, string refreshToken)
        {
            // Kept only in memory while demo is on, so tokens from a demo login are gone once demo
            // is turned off and Reset runs.
            if (DemoService.Enabled)
            {
                _accessToken = accessToken;
                _refreshToken = refreshToken;
                return Task.CompletedTask;
            }

            return _decoratedService.SetAccessTokens(accessToken, refreshToken);
        }

        /// <summary>
        /// In demo mode only the in-memory copies are cleared; the persisted tokens stay.
        /// </summary>
        public void ClearAccessTokens()
        {
            if (DemoService.Enabled)
            {
                _accessToken = null;
                _refreshToken = null;
                return;
            }

            _decoratedService.ClearAccessTokens();
        }

        public Uri SiteBaseUrl
        {
            get => _decoratedService.SiteBaseUrl;
            set => _decoratedService.SiteBaseUrl = value;
        }

        public Uri CloudAPIBaseUrl
        {
            get => _decoratedService.CloudAPIBaseUrl;
            set => _decoratedService.CloudAPIBaseUrl = value;
        }

        public Uri CloudLoginBaseUrl
        {
            get => _decoratedService.CloudLoginBaseUrl;
            set => _decoratedService.CloudLoginBaseUrl = value;
        }

        public Uri GolfPortalBaseUrl
        {
            get => _decoratedService.GolfPortalBaseUrl;
            set => _decoratedService.GolfPortalBaseUrl = value;
        }

        public Uri PortalBaseUrl
        {
            get => _decoratedService.PortalBaseUrl;
            set => _decoratedService.PortalBaseUrl = value;
        }

        /// <summary>
        /// The getter and setter check the mode separately. A value set during demo lives only in
        /// _accountId and disappears when demo is turned off, because reads go back to the wrapped
        /// service and Reset clears the field.
        /// </summary>
        public string AccountId
        {
            get => DemoService.Enabled ? _accountId : _decoratedService.AccountId;
            set
            {
                if (DemoService.Enabled)
                {
                    _accountId = value;
                    return;
                }

                _decoratedService.AccountId = value;
            }
        }

        public DateTimeOffset AccessTokenExpiration
        {
            // In demo mode this reads default(DateTimeOffset) after Reset until something sets it.
            get =>  DemoService.Enabled ? _accessTokenExpiration : _decoratedService.AccessTokenExpiration;
            set
            {
                if (DemoService.Enabled)
                {
                    _accessTokenExpiration = value;
                    return;
                }

                _decoratedService.AccessTokenExpiration = value;
            }
        }

        public DateTimeOffset NewAppPromptLastSeenDate
        {
            get => _decoratedService.NewAppPromptLastSeenDate;
            set => _decoratedService.NewAppPromptLastSeenDate = value;
        }

        public bool TemporaryAccount
        {
            // Reads false in demo mode after Reset, whatever the stored value is, until set.
            get => DemoService.Enabled ? _temporaryAccount : _decoratedService.TemporaryAccount;
            set
            {
                if (DemoService.Enabled)
                {
                    _temporaryAccount = value;
                    return;
                }

                _decoratedService.TemporaryAccount = value;
            }
        }

        public Link TemporaryAccountMergeLink
        {
            get => DemoService.Enabled ? _temporaryAccountMergeLink : _decoratedService.TemporaryAccountMergeLink;
            set
            {
                if (DemoService.Enabled)
                {
                    _temporaryAccountMergeLink = value;
                    return;
                }

                _decoratedService.TemporaryAccountMergeLink = value;
            }
        }

        /// <summary>
        /// Preferred voiceover nodes for announcing shots in DrivingRange mode
        /// </summary>
        public List<string> VoiceOverTypes
        {
            // In demo mode this starts as the user's list, captured when the mode was enabled;
            // edits made during demo never reach the stored setting.
            get => DemoService.Enabled ? _voiceOverTypes : _decoratedService.VoiceOverTypes;
            set
            {
                if (DemoService.Enabled)
                {
                    _voiceOverTypes = value;
                    return;
                }

                _decoratedService.VoiceOverTypes = value;
            }
        }

        public bool ConfirmationTone
        {
            get => DemoService.Enabled ? _confirmationTone : _decoratedService.ConfirmationTone;
            set
            {
                if (DemoService.Enabled)
                {
                    _confirmationTone = value;
                    return;
                }

                _decoratedService.ConfirmationTone = value;
            }
        }

        public string UnitSystemInfoCode
        {
            get => DemoService.Enabled ? _unitSystemInfoCode : _decoratedService.UnitSystemInfoCode;
            // Follows the same pattern as VoiceOverTypes: seeded from the user's value on enable,
            // then kept only in memory while demo lasts.
            set
            {
                if (DemoService.Enabled)
                {
                    _unitSystemInfoCode = value;
                    return;
                }

                _decoratedService.UnitSystemInfoCode = value;
            }
        }

        /// <summary>
        /// MD5 sum on the current course or null if the current course isn't saved in this device
        /// </summary>
        public string CurrentCourseMd5
        {
            // Starts null in demo mode after Reset, whatever checksum the real settings hold.
            get => DemoService.Enabled ? _currentCourseMd5 : _decoratedService.CurrentCourseMd5;
            set
            {
                if (DemoService.Enabled)
                {
                    _currentCourseMd5 = value;
                    return;
                }

                _decoratedService.CurrentCourseMd5 = value;
            }
        }

        public string FileUploadUrl
        {
            get => _decoratedService.FileUploadUrl;
            set => _decoratedService.FileUploadUrl = value;
        }

        public string FileUploadApiKey
        {
            get => _decoratedService.FileUploadApiKey;
            set => _decoratedService.FileUploadApiKey = value;
        }

        public string CurrentIxtaNiaXamarinBuild
        {
            get => _decoratedService.CurrentIxtaNiaXamarinBuild;
            set => _decoratedService.CurrentIxtaNiaXamarinBuild = value;
        }

        public string CurrentIxtaNiaXamarinVersion
        {
            get => _decoratedService.CurrentIxtaNiaXamarinVersion;
            set => _decoratedService.CurrentIxtaNiaXamarinVersion = value;
        }

        public SettingsProfile Profile
        {
            // Null in demo mode until something assigns a demo profile.
            get => DemoService.Enabled ? _profile : _decoratedService.Profile;
            set
            {
                if (DemoService.Enabled)
                {
                    _profile = value;
                    return;
                }

                _decoratedService.Profile = value;
            }
        }

        public bool Normalized
        {
            get => DemoService.Enabled ? _normalized : _decoratedService.Normalized;
            set
            {
                if (DemoService.Enabled)
                {
                    _normalized = value;
                    return;
                }

                _decoratedService.Normalized = value;
            }
        }

        public string CurrentActivityId
        {
            // Demo mode tracks its own activity id, starting null, so the stored id of a real
            // activity is left in place.
            get => DemoService.Enabled ? _currentActivityId : _decoratedService.CurrentActivityId;
            set
            {
                if (DemoService.Enabled)
                {
                    _currentActivityId = value;
                    return;
                }

                _decoratedService.CurrentActivityId = value;
            }
        }

        public Dictionary<string, List<TemporaryToken>> GameGuestSessionTokens
        {
            // Starts as an empty dictionary in demo mode, so lookups need no null check unless a
            // caller stores null.
            get =>  DemoService.Enabled ? _gameGuestSessionTokens : _decoratedService.GameGuestSessionTokens;
            set
            {
                if (DemoService.Enabled)
                {
                    _gameGuestSessionTokens = value;
                    return;
                }

                _decoratedService.GameGuestSessionTokens = value;
            }
        }

        public bool KioskMode
        {
            get => _decoratedService.KioskMode;
            set => _decoratedService.KioskMode = value;
        }

        public string LanguageInfo
        {
            get => DemoService.Enabled ? _languageInfo : _decoratedService.LanguageInfo;
            set
            {
                if (DemoService.Enabled)
                {
                    _languageInfo = value;
                    return;
                }

                _decoratedService.LanguageInfo = value;
            }
        }

        public bool TranslateParameter
        {
            get => DemoService.Enabled ? _translateParameter : _decoratedService.TranslateParameter;
            set
            {
                if (DemoService.Enabled)
                {
                    _translateParameter = value;
                    return;
                }

                _decoratedService.TranslateParameter = value;
            }
        }

        public string DeviceId
        {
            get => _decoratedService.DeviceId;
            set => _decoratedService.DeviceId = value;
        }

        public bool IsVirtualGolfAvailable
        {
            get => _decoratedService.IsVirtualGolfAvailable;
            set => _decoratedService.IsVirtualGolfAvailable = value;
        }

        public string LastVisitedRangeSplashUri
        {
            get => _decoratedService.LastVisitedRangeSplashUri;
            set => _decoratedService.LastVisitedRangeSplashUri = value;
        }

        public bool IsNewUser
        {
            get => _decoratedService.IsNewUser;
            set => _decoratedService.IsNewUser = value;
        }

        public AutomaticBaySelectionModel KioskLastSelectedBay
        {
            get => _decoratedService.KioskLastSelectedBay;
            set => _decoratedService.KioskLastSelectedBay = value;
        }

        public DateTime FirstStart { get; set; }

        public bool WedgesAndIronsUseTotal
        {
            get => _decoratedService.WedgesAndIronsUseTotal;
            set => _decoratedService.WedgesAndIronsUseTotal = value;
        }
        public bool WoodsHybridDriverUseTotal
        {
            get => _decoratedService.WoodsHybridDriverUseTotal;
            set => _decoratedService.WoodsHybridDriverUseTotal = value;
        }

        public bool Apple3rdPartyTrackingDenied
        {
            get => _decoratedService.Apple3rdPartyTrackingDenied;
            set => _decoratedService.Apple3rdPartyTrackingDenied = value;
        }
        
        public bool IsBullseyeChampionshipAvailable
        {
            // Demo mode always reports false here, but the setter writes through in both modes, so
            // a value set during demo is kept in the real settings and shows once demo is off.
            get => DemoService.Enabled ? false : _decoratedService.IsBullseyeChampionshipAvailable;
            set => _decoratedService.IsBullseyeChampionshipAvailable = value;
        }

        public DateTime BullseyeChampionshipExpirationDate
        {
            get => _decoratedService.BullseyeChampionshipExpirationDate; 
            set => _decoratedService.BullseyeChampionshipExpirationDate = value;
        }
    }
}
