/*
 * Hosts the quick-login flow as a dialog-themed activity with a locked orientation. The keyboard
 * neither resizes the layout nor opens on start, and fragments go into its layout's container. It
 * watches the fragment back stack from OnCreate until OnDestroy, and when a fragment is popped it
 * calls OnResume itself on the fragment that is now first.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Serilog;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin;
using Orientation = Android.Content.PM.ScreenOrientation;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    [MvxActivityPresentation]
    [Activity(
        Theme = "@style/GamesHost_Dialog",
        ScreenOrientation = Orientation.Locked,
        WindowSoftInputMode = SoftInput.AdjustNothing | SoftInput.StateHidden)]
    public class QuickLoginFlowActivity : BaseActivity<QuickLoginFlowViewModel>
    {
        /// <summary>
        /// Fragment count seen at the last back-stack change; because it starts at 0, the first
        /// change can never count as a pop.
        /// </summary>
        private int _lastFragmentsCount;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_quicklogin);
            SupportFragmentManager.BackStackChanged += OnBackStackChanged;
            OverridePendingTransition(Resource.Animation.no_animation, Resource.Animation.slide_hide_to_right);
        }

        protected override void OnPause()
        {
            this.HideKeyboard(_view);
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.BackStackChanged -= OnBackStackChanged;
            base.OnDestroy();
        }

        private void OnBackStackChanged(object sender, EventArgs e)
        {
            // For example, with 2 fragments before and 1 after a pop, 2 > 1, so the remaining
            // first fragment gets OnResume; a push from 1 to 2 calls nothing.
            if (_lastFragmentsCount > SupportFragmentManager.Fragments.Count)
                SupportFragmentManager.Fragments.First().OnResume();

            _lastFragmentsCount = SupportFragmentManager.Fragments.Count;
        }
    }
}
