/*
 * Reports app, device and locale facts for Android, reading most values fresh on each access. The
 * exceptions are the device id, fetched once from App Center and cached, and the app version,
 * which the injected debug settings can override. Subclasses only supply KioskApp.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Microsoft.AppCenter;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Application = Android.App.Application;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    public abstract class BaseSystemInfoService : ISystemInfoService
    {
        /// <summary>
        /// Null until DeviceId is first read; it then holds the App Center install id.
        /// </summary>
        private string _deviceId;
        private readonly IDebugSettingsService _debugSettingsService;
        public abstract bool KioskApp { get; }

        protected BaseSystemInfoService(IDebugSettingsService debugSettingsService)
        {
            _debugSettingsService = debugSettingsService;
        }

        public string AppName => Application.Context.ApplicationInfo.LoadLabel(Application.Context.PackageManager);

        /// <summary>
        /// The debug version wins only when debug mode is on and the override flag is set.
        /// </summary>
        public string AppVersion =>
            _debugSettingsService.IsDebugEnabled && _debugSettingsService.UseDebugVersion
            ? _debugSettingsService.DebugVersion
            : Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;

        /// <summary>
        /// For example, version "2.4.1" with code 310 gives "2.4.1 (310)".
        /// </summary>
        public string AppVersionFull => AppVersion + " (" + BuildVersion + ")";

        public string BuildVersion => Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionCode.ToString();

        /// <summary>
        /// The first read blocks on the App Center task's Result; later reads reuse the stored
        /// string.
        /// </summary>
        public string DeviceId => _deviceId ?? (_deviceId = AppCenter.GetInstallIdAsync().Result.ToString());

        public string DeviceModel
        {
            get
            {
                if (!string.IsNullOrEmpty(Build.Model))
                {
                    // The ordinal check is case-sensitive: "Google" with "Pixel 3" gives "Google
                    // Pixel 3", while "HTC" with "HTC One" returns "HTC One" alone.
                    if (!Build.Model.StartsWith(Build.Manufacturer, StringComparison.Ordinal))
                    {
                        return string.Format("{0} {1}", Build.Manufacturer, Build.Model);
                    }

                    return Build.Model;
                }

                return string.Empty;
            }
        }

        public string OsVersion => Build.VERSION.Codename;

        public Platform Platform => Platform.Android;

        public string LocaleIdentifier => Java.Util.Locale.GetDefault(Java.Util.Locale.Category.Display).ToString();

        public string LocaleCountryCode => Application.Context.Resources.Configuration.Locale.Country;

        public bool IsSlowDevice => false;

        public float DeviceRefreshRateInMs
        {
            get
            {
                var display = Application.Context.GetSystemService(Android.Content.Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay;
                var refreshRate = display.RefreshRate;
                // Float division turns hertz into frame length: 60 Hz gives about 16.67 ms, and a
                // rate of 0 gives positive infinity.
                return 1000 / refreshRate;
            }
        }

        public string DeviceName => "-";
    }
}
