/*
 * Launcher activity that initialises Xamarin.Essentials, shows the splash layout through the
 * MvvmCross splash base class, and keeps the screen fullscreen with the system bar hidden.
 * NoHistory keeps it off the back stack once it hands over.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Xamarin.Essentials;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using MvvmCross.Platforms.Android.Views;
using Android.Runtime;

namespace SyvaTro.DrivingRangeApp.Droid.Shared
{
    [Activity(MainLauncher = true,
        Theme = "@style/AppTheme.Splash",
        Name = "dk.SyvaTro.SplashScreen",
        ScreenOrientation = ScreenOrientation.Locked,
        NoHistory = true)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen()
            : base(Resource.Layout.SplashScreen)
        {
        }

        protected override void OnResume()
        {
            // Runs on every resume as well as in OnCreate, so the bar is hidden again whenever the
            // activity returns to the foreground.
            UIHelpers.HideDeviceSystemBar(Window.DecorView);
            base.OnResume();
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Essentials gets this activity and bundle before the base class starts its own
            // creation work.
            Platform.Init(this, bundle);

            base.OnCreate(bundle);

            Window.AddFlags(WindowManagerFlags.Fullscreen);

            UIHelpers.HideDeviceSystemBar(Window.DecorView);
        }
    }
}
