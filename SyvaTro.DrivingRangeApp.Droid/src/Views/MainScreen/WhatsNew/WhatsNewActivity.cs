/*
 * Hosts the what's-new flow for WhatsNewFlowViewModel in a dialog-themed activity with locked
 * orientation, and inflates activity_whatsnew on creation.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.WhatsNew
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/GamesHost_Dialog", ScreenOrientation = ScreenOrientation.Locked)]
    public class WhatsNewActivity : BaseActivity<WhatsNewFlowViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_whatsnew);
        }

        public override void OnBackPressed()
        {
            // Back simply finishes the activity and does not call the base back handling.
            this.Finish();
        }
    }
}
