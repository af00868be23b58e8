/*
 * The activity class adds no code; its attributes pick the login theme, lock the screen
 * orientation, keep the soft keyboard hidden on entry and leave the layout unadjusted.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/AppTheme.Login", ScreenOrientation = ScreenOrientation.Locked, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustNothing)]
    public class LoginHostActivity : BaseActivity<LoginHostActivityViewModel>
    { }
}
