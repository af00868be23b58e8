/*
 * Hosts the My Bag flow as an activity with a dialog theme and a locked screen orientation. The
 * soft keyboard starts hidden and does not resize the layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using SoftInput = Android.Views.SoftInput;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player
{
    [MvxActivityPresentation]
    [Activity(
                Theme = "@style/GamesHost_Dialog"
        , WindowSoftInputMode = SoftInput.AdjustNothing | SoftInput.StateHidden
        , ScreenOrientation = ScreenOrientation.Locked)]
    public class MyBagFlowActivity : BaseActivity<MyBagFlowViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.MyBagFlowActivity);
            // Replaces the default opening animation with a fade in and fade out.
            OverridePendingTransition(Resource.Animation.node_fade_in, Resource.Animation.node_fade_out);

        }
    }
}
