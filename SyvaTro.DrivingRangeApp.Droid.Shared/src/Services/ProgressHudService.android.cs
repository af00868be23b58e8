/*
 * Shows and hides an AndHUD overlay on the activity MvvmCross reports as current. Each show is
 * posted to that activity's UI thread and retried on its parent activity if showing on the
 * activity itself throws. Show and ShowAsync share InternalShow, and ShowAsync resumes once the
 * HUD is up or the attempt has failed, including when the activity is already dead. BeforeShow and
 * AfterShow wrap every show: the dialog is non-focusable while it appears, then optionally
 * switched to immersive system UI and made focusable again.
 */
using System;
using System.Threading.Tasks;
using AndroidHUD;
using MvvmCross;
using MvvmCross.Platforms.Android;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Build = Android.OS.Build;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    public class ProgressHudService : IProgressHudService
    {
        private readonly IMvxAndroidCurrentTopActivity _currentTop;
        /// <summary>
        /// Static, so one setting applies to every instance; AfterShow reads it each time a HUD
        /// appears.
        /// </summary>
        public static bool ShowsImmersive { get; set; }

        private readonly MaskType _maskType = MaskType.Black;

        public ProgressHudService(IMvxAndroidCurrentTopActivity currentTop)
        {
            _currentTop = currentTop;
        }

        public void Show(string status = null, float? progress = null)
        {
            InternalShow(null, status, progress);
        }

        public async Task ShowAsync(string status = null, float? progress = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            InternalShow(tcs, status, progress);
            // The true/false result is ignored, so the caller resumes the same way after a success
            // or a failure.
            await tcs.Task;
        }

        private void InternalShow(TaskCompletionSource<bool> tcs = null, string status = null, float? progress = null)
        {
            var currentActivity = _currentTop.Activity;

            // A dead activity shows nothing, and ShowAsync completes at once.
            if (currentActivity.IsActivityDead())
            {
                tcs?.TrySetResult(false);
                return;
            }

            // We must deal with exception "Only the original thread that created a view hierarchy...", 
            // this code might be called from a non-UI thread
            currentActivity.RunOnUiThread(() =>
            {
                void Show(Android.App.Activity activity)
                {
                    // A progress value is truncated to an int, so 42.9 shows as 42. Without
                    // progress, -1 is passed, with the status text if there is one, or with no
                    // text at all.
                    if (progress.HasValue)
                    {
                        AndHUD.Shared.Show(activity, status, (int)progress.Value, _maskType, null, null, true, null, BeforeShow, AfterShow);
                    }
                    else if (!progress.HasValue && status != null)
                    {
                        AndHUD.Shared.Show(activity, status, -1, _maskType, null, null, true, null, BeforeShow, AfterShow);
                    }
                    else
                    {
                        AndHUD.Shared.Show(activity, null, -1, _maskType, null, null, true, null, BeforeShow, AfterShow);
                    }
                }

                try
                {
                    Show(currentActivity);
                }
                catch (Exception)
                {
                    try
                    {
                        // Retries on the parent activity. Parent is null for a top-level activity,
                        // so that attempt throws into the inner catch, which completes with false.
                        Show(currentActivity.Parent);
                    }
                    catch (Exception)
                    {
                        tcs?.TrySetResult(false);
                        return;
                    }
                }

                // Runs once the HUD has been shown on the activity or on its parent.
                tcs?.SetResult(true);
            });
        }

        /// <summary>
        /// Both the info and the error entry points come here, so both show AndHUD's error style
        /// for five seconds.
        /// </summary>
        private void ShowStatus(string status)
        {
            var currentActivity = _currentTop.Activity;

            if (currentActivity.IsActivityDead())
                return;

            currentActivity.RunOnUiThread(() =>
            {
                try
                {
                    AndHUD.Shared.ShowErrorWithStatus(currentActivity, status, _maskType, TimeSpan.FromSeconds(5), null, null, BeforeShow, AfterShow);
                }
                catch (Exception)
                {
                    // A failing fallback, such as an activity without a parent, shows no status.
                    try
                    {
                        AndHUD.Shared.ShowErrorWithStatus(currentActivity.Parent, status, _maskType, TimeSpan.FromSeconds(5), null, null, BeforeShow, AfterShow);
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        public void ShowInfoWithStatus(string status)
        {
            ShowStatus(status);
        }

        public void ShowErrorWithStatus(string status)
        {
            ShowStatus(status);
        }

        public async Task ShowSuccessWithStatus(string status, int delay = 0)
        {
            var currentActivity = _currentTop.Activity;

            if (currentActivity.IsActivityDead())
                return;

            // RunOnUiThread only posts the work when called off the UI thread, so the method may
            // continue before the HUD is visible.
            currentActivity.RunOnUiThread(() =>
            {
                try
                {
                    AndHUD.Shared.ShowSuccessWithStatus(currentActivity, status, _maskType, TimeSpan.FromSeconds(5), null, null, BeforeShow, AfterShow);
                }
                catch (Exception)
                {
                    // A failing fallback, such as an activity without a parent, shows no status.
                    try
                    {
                        AndHUD.Shared.ShowSuccessWithStatus(currentActivity.Parent, status, _maskType, TimeSpan.FromSeconds(5), null, null, BeforeShow, AfterShow);
                    }
                    catch (Exception)
                    {
                    }
                }
            });

            // The delay is in milliseconds and counts from when the show was posted: 2000 resumes
            // the caller two seconds later, apart from the HUD's own five-second display.
            if (delay > 0)
                await Task.Delay(delay);
        }

        private static void BeforeShow(Android.App.Dialog dialog)
        {
            if (dialog.IsNull() || dialog.Window.IsNull())
                return;

            // Keeps the dialog from taking focus as it appears. AfterShow clears the flag again
            // once any immersive flags are applied.
            dialog.Window.AddFlags(Android.Views.WindowManagerFlags.NotFocusable);

            // Below Android 7.0, the progress bar view is switched to a software layer.
            if (Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.N)
                dialog.FindViewById(Resource.Id.loadingProgressBar)?.SetLayerType(Android.Views.LayerType.Software, null);
        }

        private static void AfterShow(Android.App.Dialog dialog)
        {
            if (dialog.IsNull() || dialog.Window.IsNull())
                return;

            if (ShowsImmersive)
                dialog.Window.DecorView.SystemUiVisibility = ViewExtensions.DefaultImmersiveVisibilityFlags;

            dialog.Window.ClearFlags(Android.Views.WindowManagerFlags.NotFocusable);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. The activity is captured before the
        /// delay, so dismissal targets the activity that was on top when the call was made.
        /// </summary>
        public async void Dismiss(TimeSpan delay = default(TimeSpan))
        {
            var currentActivity = _currentTop.Activity;

            if (delay != default(TimeSpan))
                await Task.Delay(delay);

            try
            {
                Dismiss(currentActivity);
            }
            catch (Exception)
            {
                Dismiss(currentActivity?.Parent);
            }
        }

        private static void Dismiss(Android.App.Activity activity)
        {
            try
            {
                // A dead or null activity falls back to AndHUD's parameterless Dismiss.
                if (!activity.IsActivityDead())
                    AndHUD.Shared.Dismiss(activity);
                else
                    AndHUD.Shared.Dismiss();
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                // We might get a java.lang.IllegalArgumentException : View=android.view.ViewRootImpl@d0efbbc not attached to window manager
            }
        }
    }
}
