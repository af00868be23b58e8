/*
 * Base MvvmCross activity that fixes the screen to portrait on phones and lets tablets rotate with
 * the sensor. It passes permission results to Xamarin.Essentials before the base handling. It can
 * also show a timed banner across the top of the content area, but only while this activity is the
 * top activity reported by MvvmCross.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services.NavigationService;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    public class BaseActivity<TViewModel> : MvxActivity<TViewModel> where TViewModel : MvxViewModel
    {
        /// <summary>
        /// Reads the isTablet resource flag on every access and falls back to false when Resources
        /// is null.
        /// </summary>
        private bool _isTablet => Resources?.GetBoolean(Resource.Boolean.isTablet) ?? false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestedOrientation = _isTablet ? ScreenOrientation.Sensor : ScreenOrientation.Portrait;
        }

        public override void
            OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials receives the result first so its own pending permission requests
            // can complete, then the base handler runs.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public void ShowBanner(string message, int duration)
        {
            // The banner is only added when the standard content root exists; it is also the view
            // the banner animates against.
            var contentView = FindViewById(Android.Resource.Id.Content) as ViewGroup;
            if (contentView == null)
            {
                return;
            }

            // A banner request that reaches an activity below the top of the stack is dropped
            // instead of being added to a screen that is not showing.
            if (MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>()
                    ?.Activity != this)
            {
                return;
            }

            // Creating the banner and calling AddContentView are view operations, so they are
            // posted to the UI thread.
            RunOnUiThread(() =>
            {
                // On tablets the banner takes 40% of the screen width (for example 1600px gives
                // 640px). Phones use match_parent.
                var bannerWidth = _isTablet ? ((float?)Resources?.DisplayMetrics?.WidthPixels * 0.4f) ?? 0f : ViewGroup.LayoutParams.MatchParent;
                var banner = new QuavitoBannerView(this);
                // The float width is truncated to whole pixels; on a tablet with no display
                // metrics the width becomes 0.
                var bannerParams = new FrameLayout.LayoutParams((int)bannerWidth, ViewGroup.LayoutParams.WrapContent)
                {
                    Gravity = GravityFlags.Top | GravityFlags.CenterHorizontal,
                };
                AddContentView(banner, bannerParams);
                banner.Text = message;
                // Duration arrives in seconds and the banner expects milliseconds, so 3 becomes
                // 3000.
                banner.Duration = (long)TimeSpan.FromSeconds(duration).TotalMilliseconds;
                banner.Animate(contentView);
            });
        }
    }
}
