/*
 * Carries out device-level actions for the app on Android. It launches system settings, browser,
 * store, video, map, dialer and mail screens through intents, holds a screen wake lock, checks
 * installed packages, validates email domains through DNS, loads Skia fonts from assets and runs
 * the camera permission flow. Most launches go through the current MvvmCross top activity and
 * return quietly when there is none, while map, call and mail start from the application context
 * with NewTask. State is kept across calls: one lazily created wake lock and a flag recording
 * whether a camera dialog has already appeared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views.InputMethods;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.IO;
using Java.Util;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using MvvmCross.Platforms.Android;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xamarin.Essentials;
using ActivityFlags = Android.Content.ActivityFlags;
using Application = Android.App.Application;
using Environment = System.Environment;
using File = Java.IO.File;
using FileProvider = AndroidX.Core.Content.FileProvider;
using MailAddress = System.Net.Mail.MailAddress;
using PackageManager = Android.Content.PM.PackageManager;
using Platform = SyvaTro.DrivingRangeApp.Services.Platform;
using Settings = Android.Provider.Settings;
using Thread = System.Threading.Thread;
using Timer = SyvaTro.DrivingRangeApp.Helpers.TimerWrapper;
using Uri = Android.Net.Uri;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    public class PlatformHelperService : IPlatformHelperService
    {
        private readonly ILogger<PlatformHelperService> _logger;
        private readonly INetworkService _networkService;
        private readonly IMvxAndroidCurrentTopActivity _currentTopActivity;
        /// <summary>
        /// Created on the first WakeLock call that finds an activity, then reused, so acquire and
        /// release always act on the same lock.
        /// </summary>
        private PowerManager.WakeLock _wakeLock;
        /// <summary>
        /// Set after a rationale or denied dialog appears. When trackDenies is true, it keeps
        /// RequestCameraPermission from showing either dialog again for the life of this instance.
        /// </summary>
        private bool _denyHasBeenShown;

        /// <summary>
        /// Resolved from the MvvmCross container on first use rather than at construction, so the
        /// dialog service only needs to be registered by the time a camera dialog is shown.
        /// </summary>
        private readonly Lazy<IUserInteraction> _userInteraction = new Lazy<IUserInteraction>(
            () => MvvmCross.Mvx.IoCProvider.Resolve<IUserInteraction>());

        public bool CanConnectToWifi { get; } = true;
        /// <summary>
        /// Both flags start from the same isTablet boolean resource and can be overwritten through
        /// their setters. IsKioskDevice also chooses the DeviceId prefix.
        /// </summary>
        public bool IsKioskDevice { get; set; } = Application.Context.Resources.GetBoolean(Resource.Boolean.isTablet);
        public bool IsTablet { get; set; } = Application.Context.Resources.GetBoolean(Resource.Boolean.isTablet);

        public PlatformHelperService(
            ILogger<PlatformHelperService> logger,
            INetworkService networkService,
            IMvxAndroidCurrentTopActivity currentTopActivity
        )
        {
            _logger = logger;
            _networkService = networkService;
            _currentTopActivity = currentTopActivity;
        }

        /// <summary>
        /// Returns an empty string only when the platform lists no locales. Otherwise it returns
        /// the language code of the current configuration locale, such as "en".
        /// </summary>
        public string PreferredLanguage()
        {
            var locales = Java.Util.Locale.GetAvailableLocales();

            if (locales.Length == 0)
                return string.Empty;

            return Application.Context.Resources.Configuration.Locale.Language;
        }

        /// <summary>
        /// Opens a file packaged in the APK assets. A missing path or any other failure is logged
        /// and yields null, so callers must check the result.
        /// </summary>
        public Stream GetResourceFileStream(string relativePathIncludingFilename)
        {
            try
            {
                return Application.Context.Assets.Open(relativePathIncludingFilename, Android.Content.Res.Access.Streaming);
            }
            catch (Exception ex)
            {
                _logger.LogError("OpenRead - error finding a bundle with this path. Details: " + ex.Message);
                return null;
            }
        }

        public void OpenWiFiSettings()
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            context.StartActivity(new Intent(Settings.ActionWifiSettings));
        }

        public void OpenSettings()
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            context.StartActivity(new Intent(Settings.ActionSettings));
        }

        public void OpenVideoPlayer(string videoPath)
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            var uri = Uri.Parse(videoPath);
            var intent = new Intent(Intent.ActionView, uri);
            intent.SetDataAndType(uri, "video/*");
            context.StartActivity(intent);
        }

        public void OpenBrowser()
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            var intent = new Intent(Intent.ActionView);
            // Opens the app's store listing as a plain view intent with no target package, so any
            // app that handles the link may open it.
            intent.SetData(Uri.Parse("https://play.google.com/store/apps/details?id=dk.SyvaTro.Range"));
            context.StartActivity(intent);
        }

        public void OpenYetiLocker()
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            var intent = new Intent(Intent.ActionMain);
            context.StartActivity(intent);
        }

        public void OpenAppInStore()
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            var intent = new Intent(Intent.ActionView);
            intent.SetData(Uri.Parse("https://play.google.com/store/apps/details?id=dk.SyvaTro.Range"));
            // Setting the package restricts the intent to the Play Store app instead of letting a
            // browser take it.
            intent.SetPackage("com.android.vending");
            context.StartActivity(intent);
        }

        public void OpenKioskAppInStore()
        {
            throw new NotImplementedException("Android kiosk is not distributed via Store!");
        }

        public Task<bool> OpenUrl(string url)
        {
            try
            {
                var context = _currentTopActivity.Activity;

                if (context.IsNull())
                    return Task.FromResult(false);

                var uri = Uri.Parse(url);
                var intent = new Intent(Intent.ActionView, uri);
                // NewTask with ClearTask starts the viewer as the root of a fresh task. Any
                // exception, such as no app able to handle the URI, ends in false without logging.
                intent.AddFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.ClearTask);
                context.StartActivity(intent);
                return Task.FromResult(true);
            }
            catch (Exception)
            {
                // No need to log this error
            }

            return Task.FromResult(false);
        }

        public Platform Platform => Platform.Android;

        public ITimer CreateTimer(TimeSpan dueTime, bool asInterval = false)
        {
            return new Timer(dueTime, asInterval);
        }

        public void ForceCloseApp(bool triggerRebirth = false)
        {
            // TriggerRebirth schedules a relaunch and exits the process, so the else branch runs
            // only when no restart is wanted.
            if (triggerRebirth)
                RebirthService.TriggerRebirth(Application.Context);
            else
                Thread.CurrentThread.Abort();
        }

        public void WakeLock(bool enabled)
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            try
            {
                if (_wakeLock == null)
                {
                    var powerManager = PowerManager.FromContext(context);
                    // A full wake lock keeps the screen on while held; the class name serves as
                    // the lock's tag.
                    _wakeLock = powerManager.NewWakeLock(WakeLockFlags.Full, nameof(PlatformHelperService));
                }

                // A request to enable while the lock is already held leaves it held; a held lock is
                // released only when the call is a disable.
                if (enabled && !_wakeLock.IsHeld)
                {
                    _wakeLock.Acquire();
                    _logger.LogDebug("Did acquire the wake lock");
                }
                else if (!enabled && _wakeLock.IsHeld)
                {
                    _wakeLock.Release();
                    _logger.LogDebug("Did release the wake lock");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers get no signal that the lock state
                // may not have changed.
                _logger.LogError(ex, "Expcetion while trying to handle the wake lock");
            }
        }

        public bool IsAppInstalled(string identifier)
        {
            // Both null and empty identifiers return false; the warning then prints an empty name.
            if (string.IsNullOrEmpty(identifier))
            {
                _logger.LogWarning($"The {identifier} was null, IsAppInstalled will return false");
                return false;
            }

            var packageManager = Application.Context?.PackageManager;
            if (packageManager == null)
            {
                _logger.LogWarning("The PackageManager was null, IsAppInstalled will return false");
                return false;
            }

            try
            {
                // GetPackageInfo throws NameNotFoundException for an unknown package, so reaching
                // the return means the package exists. Other exceptions are not caught here.
                packageManager.GetPackageInfo(identifier, Android.Content.PM.PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                _logger.LogDebug(e, $"IsAppInstalled failed with NameNotFoundException on the package name: {identifier}");
            }

            return false;
        }

        public void TrackHandledException(Exception exception, IDictionary<string, string> properties = null)
        {
            // Reports the exception to App Center Crashes as a handled error, with optional string
            // properties attached.
            Crashes.TrackError(exception, properties);
        }

        public bool IsValidEmail(string emailAddress)
        {
            try
            {
                if (emailAddress.Contains(" "))
                    return false;

                var mailAddress = new MailAddress(emailAddress);

                if (mailAddress != null)
                {
                    // Blocks the calling thread until the network service finishes the DNS lookup;
                    // its answer alone decides the result.
                    return _networkService.CheckDomainForMxDnsEntriesAsync(mailAddress.Host, 3).GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, $"ValidateEmail - {emailAddress} is not a valid email address");
            }
            return false;
        }

        public Task<bool> ShowWebPageInApp(string url)
        {
            try
            {
                var context = _currentTopActivity.Activity;

                if (context == null)
                {
                    _logger.LogWarning($"Can't {nameof(ShowWebPageInApp)} - no Context");
                    return Task.FromResult(false);
                }

                // The URL goes to an external viewer through ActionView. True only means the
                // intent started, not that the page loaded.
                var intent = new Intent(Intent.ActionView, Uri.Parse(url));
                context.StartActivity(intent);

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, $"PlatformHelperService | {nameof(ShowWebPageInApp)} has exception with url: {url}");
            }
            return Task.FromResult(false);
        }

        public Task<bool> OpenMap(string address, string siteName)
        {
            try
            {
                var intent = new Intent(Intent.ActionView,
                    Uri.Parse("geo:0,0?q=" + address));
                // NewTask is needed because the intent starts from the application context rather
                // than from an activity.
                intent.SetFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, $"PlatformHelperService | {nameof(OpenMap)} has exception with address: {address}");
            }
            return Task.FromResult(false);
        }

        public Task<bool> Call(string phoneNumber)
        {
            try
            {
                // ActionView on a tel: URI opens the dialer with the number filled in; it does not
                // place the call.
                var intent = new Intent(Intent.ActionView, Uri.Parse("tel:" + phoneNumber));
                intent.SetFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, $"PlatformHelperService | {nameof(Call)} has exception with phoneNumber: {phoneNumber}");
            }
            return Task.FromResult(false);
        }

        public Task<bool> SendMail(string email)
        {
            try
            {
                var emailIntent = new Intent(Intent.ActionSend);
                emailIntent.SetFlags(ActivityFlags.NewTask);
                // ExtraEmail takes an array of recipients; here it holds one address. The chooser
                // below also needs NewTask because it starts from the application context.
                emailIntent.PutExtra(Intent.ExtraEmail, new[] { email });
                emailIntent.PutExtra(Intent.ExtraText, string.Empty);
                emailIntent.SetType("text/plain");

                var intent = Intent.CreateChooser(emailIntent, Strings.SendEmailTitleText);
                intent.SetFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, $"PlatformHelperService | {nameof(SendMail)} has exception with email: {email}");
            }
            return Task.FromResult(false);
        }

        public void DisableLockTaskMode()
        {
            // Ends lock task mode for whichever activity is currently on top.
            _currentTopActivity.Activity.StopLockTask();
        }

        public bool IsVGREmbedded { get; set; }

        public SKTypeface GetSkiaTypefaceFromAssetFont(string fontName)
        {
            // Appends ".ttf" to the name, so "Roboto" opens "Roboto.ttf". The asset is copied into
            // memory and rewound to position 0 so Skia reads a seekable stream from the start. A
            // missing file throws.
            using (var stream = Application.Context.Assets.Open(fontName + ".ttf"))
            {
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    memoryStream.Flush();
                    memoryStream.Position = 0;
                    return SKTypeface.FromStream(memoryStream);
                }
            }
        }

        public void DismissKeyboard()
        {
            var context = _currentTopActivity.Activity;

            if (context.IsNull())
                return;

            var inputManager = InputMethodManager.FromContext(context);

            if (inputManager != null)
            {
                // Uses the focused view's window token, or null when nothing has focus. Clearing
                // focus on the decor view afterwards leaves no field focused.
                var binder = context.CurrentFocus?.WindowToken;
                inputManager.HideSoftInputFromWindow(binder, HideSoftInputFlags.None);
                context.Window.DecorView.ClearFocus();
            }
        }

        public string DeviceId
        {
            get
            {
                // Generate an id if the device does not already have one of its own
                var deviceId = Preferences.Get(nameof(DeviceId), string.Empty);
                if (string.IsNullOrEmpty(deviceId))
                {
                    // Produces ids such as "Kiosk-<guid>" or "RangeAndroid-<guid>". Once stored in
                    // Preferences, the id is returned unchanged until the stored value is removed.
                    deviceId = $"{(IsKioskDevice ? "Kiosk" : "RangeAndroid")}-{System.Guid.NewGuid().ToString()}";
                    Preferences.Set(nameof(DeviceId), deviceId);
                }

                return deviceId;
            }
        }

        public async Task<bool> GetHasCameraPermission()
        {
            var permissionState = await Permissions.CheckStatusAsync<Permissions.Camera>().ConfigureAwait(false);
            return permissionState == PermissionStatus.Granted;
        }

        /// <summary>
        /// Returns true only when the permission ends up granted. If Android asks for a rationale,
        /// the rationale dialog is shown before requesting again. Otherwise the system request runs
        /// directly, and a denial shows the denied dialog. With trackDenies, a second pass after
        /// any dialog returns false silently. A NullReferenceException anywhere also yields false.
        /// </summary>
        public async Task<bool> RequestCameraPermission(bool trackDenies = false)
        {
            try
            {
                var permissionState = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (permissionState == PermissionStatus.Granted)
                    return true;

                // Android reports true here after an earlier denial, which routes to the
                // explanatory dialog instead of a bare request.
                var shouldShowRationale = ActivityCompat.ShouldShowRequestPermissionRationale(_currentTopActivity.Activity, Manifest.Permission.Camera);

                if (shouldShowRationale)
                {
                    if (_denyHasBeenShown && trackDenies)
                        return false;

                    var grantedAfterRationale = await ShowCameraPermissionRationalDialog();

                    // Set whether or not the user granted, so later tracked calls skip the dialog
                    // either way.
                    _denyHasBeenShown = true;

                    return grantedAfterRationale;
                }

                // Request permission
                permissionState = await Permissions.RequestAsync<Permissions.Camera>();
                if (permissionState == PermissionStatus.Granted)
                    return true;

                // User did deny the permission
                if (_denyHasBeenShown && trackDenies)
                    return false;

                await ShowCameraPermissionDeniedDialog();

                _denyHasBeenShown = true;
            }
            catch (NullReferenceException)
            {
            }

            return false;
        }

        private async Task<bool> ShowCameraPermissionRationalDialog()
        {
            // Waits for the user to dismiss the alert before issuing the system permission
            // request.
            await _userInteraction.Value.AlertAsync(Strings.CameraPermissionRationalMessage, Strings.CameraPermissionDialogTitle, Strings.OK, false);
            var permissionState = await Permissions.RequestAsync<Permissions.Camera>();
            return permissionState == PermissionStatus.Granted;
        }

        public float GetDeviceScale()
        {
            // Logical density factor, for example 2.0 on an xhdpi screen, for converting dp to
            // pixels.
            return Application.Context.Resources.DisplayMetrics.Density;
        }

        public void ShareFile(object view, string filePath)
        {
            try
            {
                var context = _currentTopActivity.Activity;
                var file = new File(filePath);
                // The authority is the package name plus ".fileProvider" and must match a provider
                // declared for the app; otherwise GetUriForFile throws and the error is logged.
                var uri = FileProvider.GetUriForFile(context, context.PackageName + ".fileProvider", file);
                var intent = new Intent(Intent.ActionView);
                // Grants the receiving app read access to the content URI, which it could not open
                // otherwise.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                intent.SetDataAndType(uri, "application/zip");
                context.StartActivity(Intent.CreateChooser(intent, "Share Logs"));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Cannot share file");
            }
        }

        private Task ShowCameraPermissionDeniedDialog()
        {
            return _userInteraction.Value.AlertAsync(Strings.CameraPermissionDeniedMessage, Strings.CameraPermissionDialogTitle, Strings.OK, false);
        }
    }
}
