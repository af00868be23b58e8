// Stands in for the Android system info (the Android views' BaseSystemInfoService, SystemInfoService): the app
// assembly's name and version, this machine and its culture; the debug settings can override the
// version, as on Android, and this is not the kiosk app.
using System;
using System.Globalization;
using SyvaTro.DrivingRangeApp;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class SystemInfoService : ISystemInfoService
    {
        private static readonly Version Version = typeof(PhoneApp).Assembly.GetName().Version;
        private readonly IDebugSettingsService _debugSettingsService;

        public SystemInfoService(IDebugSettingsService debugSettingsService)
        {
            _debugSettingsService = debugSettingsService;
        }

        public string AppName => typeof(PhoneApp).Assembly.GetName().Name;

        public string AppVersion => _debugSettingsService.IsDebugEnabled && _debugSettingsService.UseDebugVersion
            ? _debugSettingsService.DebugVersion
            : Version.ToString(3);

        public string AppVersionFull => AppVersion + " (" + BuildVersion + ")";

        public string BuildVersion => Version.Revision.ToString();

        /// <summary>
        /// Made on first use and kept in the preferences, as an install id.
        /// </summary>
        public string DeviceId
        {
            get
            {
                var installId = Preferences.Get("InstallId", string.Empty);
                if (string.IsNullOrEmpty(installId))
                {
                    installId = Guid.NewGuid().ToString();
                    Preferences.Set("InstallId", installId);
                }

                return installId;
            }
        }

        public string DeviceModel => Environment.MachineName;

        public string DeviceName => "-";

        public string OsVersion => Environment.OSVersion.VersionString;

        public Platform Platform => Platform.Android;

        public string LocaleIdentifier => CultureInfo.CurrentCulture.Name;

        public string LocaleCountryCode => CultureInfo.CurrentCulture.Name.Contains('-') ? new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName : string.Empty;

        public bool IsSlowDevice => false;

        public float DeviceRefreshRateInMs => 1000f / 60;

        public bool KioskApp { get; }
    }
}
