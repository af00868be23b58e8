/*
 * Hosts the friends search screen as an MvvmCross activity, with orientation locked. The soft
 * keyboard starts hidden and does not resize the layout. After the base setup the activity
 * inflates its search layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Friends;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/FriendsSearchActivityTheme", WindowSoftInputMode = SoftInput.AdjustNothing | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Locked)]
    public class FriendsActivity : BaseActivity<FriendsActivityViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_friends_search);
        }
    }
}
