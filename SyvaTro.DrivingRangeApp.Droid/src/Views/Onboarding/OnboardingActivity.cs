/*
 * Hosts the onboarding flow as a dialog-themed activity. On creation it sets the layout, wraps the
 * content frame in a resize helper, asks the view model to show its first view models, and fades
 * in. While resumed it keeps immersive mode by reapplying system UI flags on resume and after
 * focus changes. On destroy it dismisses the progress HUD, and on dispose it releases the helper.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ReactiveUI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding;

[Register("syvatro.drivingrangeapp.droid.OnboardingActivity")]
[MvxActivityPresentation]
[Activity(Theme = "@style/GamesHost_Dialog", Icon = "@mipmap/ic_launcher", ScreenOrientation = ScreenOrientation.Locked, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
public class OnboardingActivity : BaseActivity<OnboardingContainerViewModel>
{
    private AndroidBug5497? _resizeHelper;

    protected override void OnCreate(Bundle? bundle)
    {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.onboarding_activity);
        // The helper is built over the window's content FrameLayout, which must exist once the
        // layout is set.
        _resizeHelper = new AndroidBug5497(FindViewById<FrameLayout>(Android.Resource.Id.Content)!);
        // The async command is started without awaiting it, so OnCreate returns before the first
        // screens are shown.
        ViewModel.ShowInitialViewModelsCommand.ExecuteAsync();
        OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
    }

    protected override void OnResume()
    {
        base.OnResume();
        // The HUD is told to show in immersive style so it matches the hidden system bars.
        ProgressHudService.ShowsImmersive = true;
        HideSystemUI();
    }

    public override async void OnWindowFocusChanged(bool hasFocus)
    {
        // This is needed to reapply the visibility flags
        base.OnWindowFocusChanged(hasFocus);
        // hasFocus is not checked, so the flags are reapplied 300 ms after every focus change,
        // whether focus is gained or lost.
        await Task.Delay(300);
        HideSystemUI();
    }

    protected override void OnDestroy()
    {
        // Dismissing here keeps the HUD from outliving the activity.
        ViewModel?.ProgressHudService.Dismiss();
        base.OnDestroy();
    }

    private void HideSystemUI()
    {
        if (Window is null)
        {
            return;
        }

        Window.DecorView.SystemUiVisibility = ViewExtensions.DefaultImmersiveVisibilityFlags;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _resizeHelper?.Dispose();
        }
        
        base.Dispose(disposing);
    }
}
