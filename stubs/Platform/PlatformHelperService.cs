// Stands in for the Android platform helper (the Android views' PlatformHelperService): what would open another app
// (store, settings, browser, map, phone, mail, video, share) is printed on the console; bundled files
// come from the Assets folder beside the program; a console phone is no tablet or kiosk, joins no
// Wi-Fi and has no camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    /// <summary>
    /// Each call that would open another app only prints an "(opens)" line, and those that return a
    /// task report true. Capability checks give fixed answers: no Wi-Fi joining, no installed apps,
    /// camera permission false and scale 1, while Platform claims Android. DeviceId is made on
    /// first read, prefixed Kiosk or RangeAndroid by IsKioskDevice at that moment, then kept in
    /// Preferences so later reads return it unchanged. ForceCloseApp ends the process with code 0
    /// whatever triggerRebirth is, and TrackHandledException drops its properties.
    /// </summary>
    public class PlatformHelperService : IPlatformHelperService
    {
        public static readonly string AssetsFolder = Path.Combine(AppContext.BaseDirectory, "Assets");

        private readonly PlatformConsole _console;
        private readonly ILogger<PlatformHelperService> _logger;

        public PlatformHelperService(PlatformConsole console, ILogger<PlatformHelperService> logger)
        {
            _console = console;
            _logger = logger;
        }

        public bool IsKioskDevice { get; set; }

        public bool IsTablet { get; set; }

        public bool IsVGREmbedded { get; set; }

        public bool CanConnectToWifi => false;

        public Platform Platform => Platform.Android;

        public string DeviceId
        {
            get
            {
                var deviceId = Preferences.Get(nameof(DeviceId), string.Empty);
                if (string.IsNullOrEmpty(deviceId))
                {
                    deviceId = $"{(IsKioskDevice ? "Kiosk" : "RangeAndroid")}-{Guid.NewGuid()}";
                    Preferences.Set(nameof(DeviceId), deviceId);
                }

                return deviceId;
            }
        }

        /// <summary>
        /// A missing file is logged and gives null, as a missing Android asset does.
        /// </summary>
        public Stream GetResourceFileStream(string relativePathIncludingFilename)
        {
            try
            {
                return File.OpenRead(Path.Combine(AssetsFolder, relativePathIncludingFilename));
            }
            catch (Exception ex)
            {
                _logger.LogError("OpenRead - error finding a bundle with this path. Details: " + ex.Message);
                return null;
            }
        }

        public string PreferredLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        public void OpenWiFiSettings() => Print("Wi-Fi settings");

        public void OpenAppInStore() => Print("the app in the store");

        public void OpenKioskAppInStore() => Print("the kiosk app in the store");

        public void OpenSettings() => Print("settings");

        public void OpenVideoPlayer(string videoPath) => Print(videoPath);

        public void OpenBrowser() => Print("the browser");

        public void OpenYetiLocker() => Print("YetiLocker");

        public Task<bool> OpenUrl(string url) => Opened(url);

        public Task<bool> ShowWebPageInApp(string url) => Opened(url);

        public Task<bool> OpenMap(string address, string siteName) => Opened($"map of {address} ({siteName})");

        public Task<bool> Call(string phoneNumber) => Opened($"call to {phoneNumber}");

        public Task<bool> SendMail(string email) => Opened($"mail to {email}");

        public void ShareFile(object view, string filePath) => Print($"share of {filePath}");

        public void ForceCloseApp(bool triggerRebirth = false) => Environment.Exit(0);

        public void WakeLock(bool enabled)
        {
        }

        public bool IsAppInstalled(string identifier) => false;

        public void TrackHandledException(Exception exception, IDictionary<string, string> properties = null) => Crashes.TrackError(exception);

        public bool IsValidEmail(string emailAddress)
        {
            try
            {
                return !emailAddress.Contains(" ") && new MailAddress(emailAddress).Host.Length > 0;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, $"ValidateEmail - {emailAddress} is not a valid email address");
                return false;
            }
        }

        public ITimer CreateTimer(TimeSpan dueTime, bool asInterval = false) => new TimerWrapper(dueTime, asInterval);

        public void DisableLockTaskMode()
        {
        }

        /// <summary>
        /// The font file from the Assets folder, else the system's font of that name.
        /// </summary>
        public SKTypeface GetSkiaTypefaceFromAssetFont(string fontName)
        {
            var path = Path.Combine(AssetsFolder, fontName + ".ttf");
            return File.Exists(path) ? SKTypeface.FromFile(path) : SKTypeface.FromFamilyName(fontName);
        }

        public void DismissKeyboard()
        {
        }

        public Task<bool> RequestCameraPermission(bool trackDenies = false) => Task.FromResult(false);

        public float GetDeviceScale() => 1f;

        private void Print(string what) => _console.Output.WriteLine($"(opens) {what}");

        private Task<bool> Opened(string what)
        {
            Print(what);
            return Task.FromResult(true);
        }
    }
}
