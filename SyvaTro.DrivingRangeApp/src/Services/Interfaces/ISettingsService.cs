using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.DrivingRangeApp.Models.Settings;
using Link = SyvaTro.Api.Range.Abstractions.Models.Link;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Persisted app settings: endpoints, tokens, preferences and kiosk state.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Default for the use-total setting on wedges and irons; woods, hybrids and driver default
        /// to total instead.
        /// </summary>
        public const bool WedgesAndIronsUseTotalDefault = false;
        public const bool WoodsHybridDriverUseTotalDefault = true;
    
        Uri SiteBaseUrl { get; set; }

        Uri CloudAPIBaseUrl { get; set; }

        Uri CloudLoginBaseUrl { get; set; }

        Uri GolfPortalBaseUrl { get; set; }

        /// <summary>
        /// Where the settings screens fetch the terms and the privacy notice; null for the portals
        /// they name.
        /// </summary>
        Uri PortalBaseUrl { get; set; }

        string AccountId { get; set; }

        /// <summary>
        /// Keep this in step with the tokens stored through SetAccessTokens.
        /// </summary>
        DateTimeOffset AccessTokenExpiration { get; set; }

        bool TemporaryAccount { get; set; }

        /// <summary>
        /// When logged in with a temporary Token this link is used to merge the account
        /// with Facebook. The value is fetched when the temporary token is fetched for the first time.
        /// </summary>
        Link TemporaryAccountMergeLink { get; set; }

        List<string> VoiceOverTypes { get; set; }

        bool ConfirmationTone { get; set; }

        /// <summary>
        /// Identifier for the unit system info, that the user has on his account.
        /// This value is saved locally in the settings.
        /// </summary>
        string UnitSystemInfoCode { get; set; }

        string FileUploadUrl { get; set; }

        string FileUploadApiKey { get; set; }

        string CurrentCourseMd5 { get; set; }

        SettingsProfile Profile { get; set; }

        /// <summary>
        /// Indicate that the app has been normalized in the current session.
        /// </summary>
        bool Normalized { get; set; }

        string CurrentActivityId { get; set; }

        /// <summary>
        /// Guest session tokens keyed by string, with a list of tokens for each key.
        /// </summary>
        Dictionary<string, List<TemporaryToken>> GameGuestSessionTokens { get; set; }

        bool KioskMode { get; set; }

        /// <summary>
        /// Returns the access token first and the refresh token second, in the same order
        /// SetAccessTokens takes them.
        /// </summary>
        Task<(string accessToken, string refreshToken)> GetAccessTokens();
        Task SetAccessTokens(string accessToken, string refreshToken);
        /// <summary>
        /// Clears the stored tokens; AccountId and AccessTokenExpiration are separate properties
        /// and are not named here.
        /// </summary>
        void ClearAccessTokens();

        bool WedgesAndIronsUseTotal { get; set; }

        bool WoodsHybridDriverUseTotal { get; set; }

        string LanguageInfo { get; set; }

        bool TranslateParameter { get; set; }

        /// <summary>
        /// A device id kept in settings, separate from the device id exposed by the system info and
        /// platform helper services.
        /// </summary>
        string DeviceId { get; set; }

        /// <summary>
        /// Setting to enable/disable Virtual Golf 
        /// </summary>
        bool IsVirtualGolfAvailable { get; set; }

        string LastVisitedRangeSplashUri { get; set; }

        /// <summary>
        /// Setting to indicate that we should show the live view onboarding
        /// </summary>
        bool IsNewUser { get; set; }

        /// <summary>
        /// the last selected bay from automatic bay selection used in automatic bay selection and guest entry points
        /// </summary>
        public AutomaticBaySelectionModel KioskLastSelectedBay { get; set; }

        /// <summary>
        /// the time kiosk view wait before reset inactivity
        /// </summary>
        public int KioskInactivityTimeOutSeconds { get; set; }

        /// <summary>
        /// Last prompt to get new app on any of the following platforms
        /// </summary>
        public DateTimeOffset NewAppPromptLastSeenDate { get; set; }

        public string CurrentIxtaNiaXamarinBuild { get; set; }

        public string CurrentIxtaNiaXamarinVersion { get; set; }

        public bool Apple3rdPartyTrackingDenied { get; set; }

        public bool IsBullseyeChampionshipAvailable { get; set; }

        /// <summary>
        /// Read this together with IsBullseyeChampionshipAvailable; the date bounds how long it
        /// applies.
        /// </summary>
        public DateTime BullseyeChampionshipExpirationDate { get; set; }
    }
}
