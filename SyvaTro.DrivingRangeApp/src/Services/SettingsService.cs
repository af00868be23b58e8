/*
 * Stores the app's settings and sign-in tokens on the device through Xamarin.Essentials. Plain
 * values go straight to Preferences. Uri values pass through GetUri/SetUri as absolute-URI
 * strings. Dates, lists, dictionaries and model objects pass through GetObject/SetObject as JSON.
 * Access and refresh tokens live in SecureStorage instead, and ClearAccessTokens also resets the
 * stored expiration, so the token methods and AccessTokenExpiration change together. A few flags
 * are plain auto-properties, kept only in memory and not saved.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using SyvaTro.Api.Range.Abstractions.Models;
    using SyvaTro.Api.Range.Abstractions.Models.Account;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.Models.Settings;
    using Xamarin.Essentials;

    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// These storage keys are fixed strings, so they stay the same if a property is renamed.
        /// Keys built with nameof change with the property name, and values saved under the old
        /// name are then no longer found.
        /// </summary>
        private const string AccessTokenKey = "accessToken";
        private const string RefreshTokenKey = "refreshToken";
        private const string AccessTokenExpirationKey = "tokenExpiration";
        private const string NewAppPromptKey = "newAppPromptLastSeenDate";

        /// <summary>
        /// If nothing is stored under the key, or an empty string is stored, the getter returns the
        /// built-in address.
        /// </summary>
        public Uri SiteBaseUrl
        {
            get => GetUri(nameof(SiteBaseUrl), "https://localsite.drivingbay.example");
            set => SetUri(nameof(SiteBaseUrl), value);
        }

        // Not getting from config-file, because this might change behind the scenes
        public Uri CloudAPIBaseUrl
        {
            get => GetUri(nameof(CloudAPIBaseUrl), "https://api.drivingbay.example");
            set => SetUri(nameof(CloudAPIBaseUrl), value);
        }

        // Not getting from config-file, because this might change behind the scenes
        public Uri CloudLoginBaseUrl
        {
            get => GetUri(nameof(CloudLoginBaseUrl), "https://login.drivingbay.example");
            set => SetUri(nameof(CloudLoginBaseUrl), value);
        }

        /// <summary>
        /// This has no built-in address, so it reads as null until something is set.
        /// </summary>
        public Uri RenderServerBaseUrl
        {
            get => GetUri(nameof(RenderServerBaseUrl), default);
            set => SetUri(nameof(RenderServerBaseUrl), value);
        }

        public Uri GolfPortalBaseUrl
        {
            get => GetUri(nameof(GolfPortalBaseUrl), "https://drivingbay.example");
            set => SetUri(nameof(GolfPortalBaseUrl), value);
        }

        public Uri PortalBaseUrl
        {
            get => GetUri(nameof(PortalBaseUrl), default);
            set => SetUri(nameof(PortalBaseUrl), value);
        }

        /// <summary>
        /// Reads as null until an id has been stored.
        /// </summary>
        public string AccountId
        {
            get => Preferences.Get(nameof(AccountId), default(string));
            set => Preferences.Set(nameof(AccountId), value);
        }

        /// <summary>
        /// Saved as JSON. Setting the default value writes null, and ClearAccessTokens uses this to
        /// drop the saved expiration.
        /// </summary>
        public DateTimeOffset AccessTokenExpiration
        {
            get => GetObject(AccessTokenExpirationKey, default(DateTimeOffset));
            set => SetObject(AccessTokenExpirationKey, value);
        }

        public Link TemporaryAccountMergeLink
        {
            get => GetObject(nameof(TemporaryAccountMergeLink), default(Link));
            set => SetObject(nameof(TemporaryAccountMergeLink), value);
        }

        /// <summary>
        /// Reads true until a value has been stored, so a fresh install counts as a temporary
        /// account.
        /// </summary>
        public bool TemporaryAccount
        {
            get => Preferences.Get(nameof(TemporaryAccount), true);
            set => Preferences.Set(nameof(TemporaryAccount), value);
        }

        /// <summary>
        /// The list's order decides the order in which SharedAudioService speaks the values. Reads
        /// as null until set. Changing the returned list in place saves nothing: assign it back to
        /// store it. An empty list is not default, so it is saved as "[]".
        /// </summary>
        public List<string> VoiceOverTypes
        {
            get => GetObject(nameof(VoiceOverTypes), default(List<string>));
            set => SetObject(nameof(VoiceOverTypes), value);
        }

        public bool ConfirmationTone
        {
            get => Preferences.Get(nameof(ConfirmationTone), false);
            set => Preferences.Set(nameof(ConfirmationTone), value);
        }

        /// <summary>
        /// The stored key is the literal "UnitSystemInfo", not the property name.
        /// </summary>
        public string UnitSystemInfoCode
        {
            get => Preferences.Get("UnitSystemInfo", default(string));
            set => Preferences.Set("UnitSystemInfo", value);
        }

        public string FileUploadUrl
        {
            get => Preferences.Get(nameof(FileUploadUrl), "https://services2.fileservice.example/api/File/Upload");
            set => Preferences.Set(nameof(FileUploadUrl), value);
        }

        public string FileUploadApiKey
        {
            get => Preferences.Get(nameof(FileUploadApiKey), "YOUR_FILE_UPLOAD_API_KEY");
            set => Preferences.Set(nameof(FileUploadApiKey), value);
        }

        public string CurrentCourseMd5
        {
            get => Preferences.Get(nameof(CurrentCourseMd5), "b6e32dfd2b57cfc5998cbdd406de2f83");
            set => Preferences.Set(nameof(CurrentCourseMd5), value);
        }

        public string CurrentIxtaNiaXamarinBuild
        {
            get => Preferences.Get(nameof(CurrentIxtaNiaXamarinBuild), "0.0.000");
            set => Preferences.Set(nameof(CurrentIxtaNiaXamarinBuild), value);
        }

        public string CurrentIxtaNiaXamarinVersion
        {
            get => Preferences.Get(nameof(CurrentIxtaNiaXamarinVersion), "0.0");
            set => Preferences.Set(nameof(CurrentIxtaNiaXamarinVersion), value);
        }

        public string CurrentActivityId
        {
            get => Preferences.Get(nameof(CurrentActivityId), default(string));
            set => Preferences.Set(nameof(CurrentActivityId), value);
        }
        
        /// <summary>
        /// Each read deserializes a new dictionary, or returns a new empty one when nothing is
        /// stored. Changes persist only when the whole dictionary is assigned back through the
        /// setter.
        /// </summary>
        public Dictionary<string, List<TemporaryToken>> GameGuestSessionTokens
        {
            get => GetObject(nameof(GameGuestSessionTokens), new Dictionary<string, List<TemporaryToken>>());
            set => SetObject(nameof(GameGuestSessionTokens), value);
        }

        public SettingsProfile Profile
        {
            get => GetObject(nameof(Profile), default(SettingsProfile));
            set => SetObject(nameof(Profile), value);
        }

        public bool KioskMode
        {
            get => Preferences.Get(nameof(KioskMode), false);
            set => Preferences.Set(nameof(KioskMode), value);
        }

        public string LanguageInfo
        {
            get => Preferences.Get(nameof(LanguageInfo), default(string));
            set => Preferences.Set(nameof(LanguageInfo), value);
        }

        public bool TranslateParameter
        {
            get => Preferences.Get(nameof(TranslateParameter), true);
            set => Preferences.Set(nameof(TranslateParameter), value);
        }

        public string DeviceId
        {
            get => Preferences.Get(nameof(DeviceId), default(string));
            set => Preferences.Set(nameof(DeviceId), value);
        }

        public bool IsVirtualGolfAvailable
        {
            get => Preferences.Get(nameof(IsVirtualGolfAvailable), false);
            set => Preferences.Set(nameof(IsVirtualGolfAvailable), value);
        }

        public string LastVisitedRangeSplashUri
        {
            get => Preferences.Get(nameof(LastVisitedRangeSplashUri), default(string));
            set => Preferences.Set(nameof(LastVisitedRangeSplashUri), value);
        }

        public bool IsNewUser
        {
            get => Preferences.Get(nameof(IsNewUser), false);
            set => Preferences.Set(nameof(IsNewUser), value);
        }

        /// <summary>
        /// Kept only in memory and not saved to Preferences, so it is false again in each new
        /// instance. The same holds for the two UseTotal flags below.
        /// </summary>
        public bool Normalized { get; set; }

        public AutomaticBaySelectionModel KioskLastSelectedBay
        {
            get => GetObject(nameof(KioskLastSelectedBay), default(AutomaticBaySelectionModel));
            set => SetObject(nameof(KioskLastSelectedBay), value);
        }

        /// <summary>
        /// Reads 120 until a value has been stored.
        /// </summary>
        public int KioskInactivityTimeOutSeconds
        {
            get => Preferences.Get(nameof(KioskInactivityTimeOutSeconds), 120);
            set => Preferences.Set(nameof(KioskInactivityTimeOutSeconds), value);
        }

        public bool WedgesAndIronsUseTotal { get; set; }
        
        /// <summary>
        /// Starts from the constant defined on ISettingsService, but like Normalized it is never
        /// saved.
        /// </summary>
        public bool WoodsHybridDriverUseTotal { get; set; } = ISettingsService.WoodsHybridDriverUseTotalDefault;

        public DateTimeOffset NewAppPromptLastSeenDate
        {
            get => GetObject(NewAppPromptKey, default(DateTimeOffset));
            set => SetObject(NewAppPromptKey, value);
        }

        public bool Apple3rdPartyTrackingDenied
        {
            get => Preferences.Get(nameof(Apple3rdPartyTrackingDenied), false);
            set => Preferences.Set(nameof(Apple3rdPartyTrackingDenied), value);
        }

        public bool IsBullseyeChampionshipAvailable
        {
            get => Preferences.Get(nameof(IsBullseyeChampionshipAvailable), false);
            set => Preferences.Set(nameof(IsBullseyeChampionshipAvailable), value);
        }

        /// <summary>
        /// If nothing is stored, the default is DateTime.Now at the moment of the read, so an unset
        /// expiration always looks like the current time.
        /// </summary>
        public DateTime BullseyeChampionshipExpirationDate
        {
            get => Preferences.Get(nameof(BullseyeChampionshipExpirationDate), DateTime.Now);
            set => Preferences.Set(nameof(BullseyeChampionshipExpirationDate), value);
        }

        /// <summary>
        /// Reads the two keys one after the other. Either value is null when nothing is stored
        /// under it, so callers must handle a missing access token, a missing refresh token, or
        /// both.
        /// </summary>
        public async Task<(string accessToken, string refreshToken)> GetAccessTokens()
        {
            string accessToken = await SecureStorage.GetAsync(AccessTokenKey).ConfigureAwait(false);
            string refreshToken = await SecureStorage.GetAsync(RefreshTokenKey).ConfigureAwait(false);
            return (accessToken, refreshToken);
        }

        /// <summary>
        /// An empty access token clears both tokens and the saved expiration. A non-empty one is
        /// stored, and an empty refresh token then removes any earlier refresh token, so a new
        /// access token is never paired with an old refresh token.
        /// </summary>
        public async Task SetAccessTokens(string accessToken, string refreshToken)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                ClearAccessTokens();
            }
            else
            {
                await SecureStorage.SetAsync(AccessTokenKey, accessToken).ConfigureAwait(false);
                if (string.IsNullOrEmpty(refreshToken))
                {
                    SecureStorage.Remove(RefreshTokenKey);
                }
                else
                {
                    await SecureStorage.SetAsync(RefreshTokenKey, refreshToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Runs synchronously. Resetting AccessTokenExpiration goes through SetObject, which writes
        /// null for the default value.
        /// </summary>
        public void ClearAccessTokens()
        {
            SecureStorage.Remove(AccessTokenKey);
            SecureStorage.Remove(RefreshTokenKey);
            AccessTokenExpiration = default(DateTimeOffset);
        }

        /// <summary>
        /// Falls back to defaultValue when the stored string is missing or empty. It returns null
        /// only when that fallback is also null or empty. A stored string that is not a valid
        /// absolute URI makes the Uri constructor throw.
        /// </summary>
        private static Uri GetUri(string key, string defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            string uriString = Preferences.Get(key, string.Empty);
            if (string.IsNullOrEmpty(uriString))
            {
                uriString = defaultValue;
            }

            if (string.IsNullOrEmpty(uriString))
            {
                return null;
            }

            return new Uri(uriString);
        }

        private static void SetUri(string key, Uri uri)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (uri == null)
            {
                Preferences.Set(key, null);
            }
            else
            {
                Preferences.Set(key, uri.AbsoluteUri);
            }
        }

        /// <summary>
        /// Returns defaultValue when the key holds nothing. Any deserialization failure also
        /// returns defaultValue instead of throwing, so corrupt JSON reads back the same as an
        /// unset value.
        /// </summary>
        private static T GetObject<T>(string key, T defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            string objectString = Preferences.Get(key, null);

            if (string.IsNullOrEmpty(objectString))
            {
                return defaultValue;
            }

            // The bare catch handles any exception from JsonConvert, not only format errors.
            try
            {
                return JsonConvert.DeserializeObject<T>(objectString);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// A value equal to default(T) is not serialized. That means null for reference types,
        /// false for bool, and the default DateTimeOffset. Null is written instead, so the next
        /// read returns the getter's default.
        /// </summary>
        private static void SetObject<T>(string key, T value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (EqualityComparer<T>.Default.Equals(default(T), value))
            {
                Preferences.Set(key, null);
                return;
            }

            string jsonString = JsonConvert.SerializeObject(value);
            Preferences.Set(key, jsonString);
        }
    }
}
