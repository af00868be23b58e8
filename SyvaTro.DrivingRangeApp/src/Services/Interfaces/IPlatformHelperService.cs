using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Platform-specific actions such as opening stores, settings, maps and the browser, device
    /// flags and helpers.
    /// </summary>
    public interface IPlatformHelperService
    {
        Stream GetResourceFileStream(string relativePathIncludingFilename);

        string PreferredLanguage();

        void OpenWiFiSettings();

        void OpenAppInStore();

        void OpenKioskAppInStore();

        void OpenSettings();

        void OpenVideoPlayer(string videoPath);

        void OpenBrowser();

        void OpenYetiLocker();

        /// <summary>
        /// The bool results report whether the platform managed to open the target.
        /// </summary>
        public Task<bool> OpenUrl(string url);

        Platform Platform { get; }

        /// <summary>
        /// With triggerRebirth true the app is meant to start again after closing.
        /// </summary>
        void ForceCloseApp(bool triggerRebirth = false);

        /// <summary>
        /// Keeps the screen awake while enabled; pass false again to release it.
        /// </summary>
        void WakeLock(bool enabled);

        bool IsAppInstalled(string identifier);

        Task<bool> ShowWebPageInApp(string url);

        Task<bool> OpenMap(string address, string siteName);

        Task<bool> Call(string phoneNumber);

        Task<bool> SendMail(string email);

        /// <summary>
        /// Reports an exception that was caught and handled; properties add key/value context and
        /// may be null.
        /// </summary>
        void TrackHandledException(Exception exception, IDictionary<string, string> properties = null);

        bool IsValidEmail(string emailAddress);

        /// <summary>
        /// Indicates if device is Range FMD, Driving Range WGS, TM4
        /// Must be set from LiveView
        /// </summary>
        bool IsKioskDevice { get; set; }

        bool IsTablet { get; set; }

        bool IsVGREmbedded { get; set; }

        bool CanConnectToWifi { get; }

        /// <summary>
        /// Creates a timer 
        /// After you have subscribed to elapsed you need to call start on the timer.
        /// </summary>
        public ITimer CreateTimer(TimeSpan dueTime, bool asInterval = false);

        /// <summary>
        /// Leaves lock task mode, the pinned single-app state a kiosk device runs in.
        /// </summary>
        void DisableLockTaskMode();

        SKTypeface GetSkiaTypefaceFromAssetFont(string fontName);

        void DismissKeyboard();

        string DeviceId { get; }

        /// <summary>
        /// If the app needs to access the camera for scanning a code (e.g from the facility desk) this method needs to be called first.
        /// </summary>
        /// <returns>Access result</returns>
        Task<bool> RequestCameraPermission(bool trackDenies = false);

        float GetDeviceScale();

        /// <summary>
        /// The view parameter is typed object so each platform can pass its own native view type.
        /// </summary>
        void ShareFile(object view, string filePath);
    }
}
