/*
 * Holds compile-time constants for the app's cloud, login, portal, upload and render-server
 * endpoints, the OAuth client settings and redirect, and the store listing links. It also holds
 * the URL schemes and package name used to open the virtual golf apps. A few constants are
 * composed from others at compile time, and the only member that is not constant is a static array
 * of host names.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class Apis
    {
        public const string SyvatroCloudApiBaseUrl = "https://api.rangecloud.example";
        public const string SyvatroCloudLoginBaseUrl = "https://login.rangecloud.example";
        public const string SyvatroGolfPortalBaseUrl = "https://rangecloud.example";
        public const string SyvatroSiteBaseUrl = "https://localsite.rangecloud.example";
        public const string DefaultFileUploadUrl = "https://services2.golfportal.example/api/File/Upload";
        public const string DefaultRenderServerUrl = "https://localrenderserver.rangecloud.example/api";
        public const string DefaultFileUploadApiKey = "<FILE_UPLOAD_API_KEY>";
        public const string SyvatroCloudClientSecret = "<CLOUD_CLIENT_SECRET>";
        public const string SyvatroCloudClientId = "<CLOUD_CLIENT_ID>";
        /// <summary>
        /// The redirect uses a custom app scheme rather than an https address.
        /// </summary>
        public const string LoginRedirectUrl = "com.example.rangeapp://oauth";

        public const string TermsAndConditions = "https://golfportal.example/footer/policies/terms--conditions";
        public const string AppStoreUrl = "https://apps.apple.com/us/app/syvatro-range/id1245413916?mt=8";
        public const string KioskAppStoreUrl = "https://apps.apple.com/us/app/syvatro-range-kiosk/id1549535365";
        public const string AppStoreVirtualGolfUrl = "";
        public const string VirtualGolfDataScheme = "syvatrovirtualgolf";
        public const string VirtualGolfCasualDataScheme = "syvatromagicpond";
        /// <summary>
        /// Each app URL is its data scheme followed by "://".
        /// </summary>
        public const string VirtualGolfAppUrl = VirtualGolfDataScheme + "://";
        public const string VirtualGolfCasualAppUrl = VirtualGolfCasualDataScheme + "://";
        public const string PlayStoreUrl = "https://play.google.com/store/apps/details?id=dk.SyvaTro.Range";
        public const string PlayStoreVirtualGolfUrl = "";
        public const string VirtualGolfAppPackageName = "com.syvatro.virtualgolf";

        public const string TermsAndConditionsUrl = "https://golfportal.example/terms";
        public const string PrivacyUrl = "https://golfportal.example/privacy";
        /// <summary>
        /// Private, and used only to compose the two API URLs below.
        /// </summary>
        private const string BaseMySyvatroUrl = "https://golfportal.example";
        public const string TermsAndConditionsApiUrl = BaseMySyvatroUrl + "/api/properties/GetTermsAndConditions";
        public const string PrivacyApiUrl = BaseMySyvatroUrl + "/api/properties/GetPrivacyPolicy";

        public const string RangeHomePage = "https://golfmaker.example/products/range";
        /// <summary>
        /// The entries are bare host names without a scheme, unlike the URL constants above.
        /// </summary>
        public static string[] IgnoreDomainsOnNotFound =
            {
                "localsite.rangecloud.example"
            };
    }
}
