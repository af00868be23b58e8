/*
 * Shows a full-screen "update required" notice with a styled title, message and update button,
 * plus a close icon shown only when the view model's UseDebugVersion is true. OnCreate looks up
 * the views after base.OnCreate, so the layout set in OnViewModelSet must already be inflated by
 * then. The bindings then wire the button and close icon to the view model. Outside debug mode,
 * pressing back ends the app's process instead of navigating away.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;

using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;

using SyvaTro.DrivingRangeApp.Resources;

using Process = Android.OS.Process;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.MainScreen
{
    /// <summary>
    /// SingleTop reuses an instance already on top of the task instead of stacking a second one,
    /// and the orientation is locked.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(
        LaunchMode = LaunchMode.SingleTop,
        Theme = "@style/NoTitle",
        Icon = "@mipmap/ic_launcher",
        ScreenOrientation = ScreenOrientation.Locked)]
    public class UpdateRequired : BaseActivity<UpdateRequiredViewModel>
    {
        private TextView _txtUpdateRequiredLabel;
        private TextView _txtUpdateRequiredDescription;
        private BigButton _btnUpdateRequired;
        private ImageView _closeButton;

        protected override void OnViewModelSet()
        {
            // Inflates the layout that InitializeUi later searches with FindViewById.
            SetContentView(Resource.Layout.UpdateRequired);
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // InitializeUi must run first because InitializeBindings binds the fields it assigns,
            // and binding still-null fields would fail.
            InitializeUi();
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            MvxFluentBindingDescriptionSet<UpdateRequired, UpdateRequiredViewModel> set = this.CreateBindingSet<UpdateRequired, UpdateRequiredViewModel>();

            // The big button triggers the view model's UpdateNow command.
            set.Bind(_btnUpdateRequired).To(vm => vm.UpdateNow);

            // The close icon's visibility follows UseDebugVersion, so outside debug mode the
            // screen has no close control.
            set.Bind(_closeButton).For(v => v.BindVisible()).To(vm => vm.UseDebugVersion);
            set.Bind(_closeButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);

            set.Apply();
        }

        /// <summary>
        /// In debug mode back behaves normally; otherwise the app's own process is killed, so back
        /// never returns to an earlier screen.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ViewModel.UseDebugVersion)
            {
                base.OnBackPressed();
                return;
            }
            Process.KillProcess(Process.MyPid());
        }

        private void InitializeUi()
        {
            var titleTypeFace = TypefaceHelper.TitleFont(Assets);
            var regularTypeFace = TypefaceHelper.Regular(Assets);

            _txtUpdateRequiredLabel = FindViewById<TextView>(Resource.Id.txtUpdateRequiredLabel);
            _txtUpdateRequiredLabel.Typeface = titleTypeFace;
            // Sizes are in scaled pixels, so they follow the user's font-size setting.
            _txtUpdateRequiredLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, 30);
            _txtUpdateRequiredLabel.Text = Strings.UpdateRequiredTitle;
            // The shared colour constant is converted through ToArgb into an Android Color.
            _txtUpdateRequiredLabel.SetTextColor(new Color(SyvaTro.DrivingRangeApp.Constants.Colors.LoadingTextColor.ToArgb()));

            _txtUpdateRequiredDescription = FindViewById<TextView>(Resource.Id.txtUpdateRequiredDescription);
            _txtUpdateRequiredDescription.Typeface = regularTypeFace;
            _txtUpdateRequiredDescription.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
            _txtUpdateRequiredDescription.Text = Strings.UpdateRequiredMessage;
            _txtUpdateRequiredDescription.SetTextColor(new Color(SyvaTro.DrivingRangeApp.Constants.Colors.LoadingTextColor.ToArgb()));

            _btnUpdateRequired = FindViewById<BigButton>(Resource.Id.btnUpdateRequired);
            _btnUpdateRequired.Typeface = titleTypeFace;
            _btnUpdateRequired.BackgroundColor = new Color(Colors.BigButtonBackground.ToArgb());
            _btnUpdateRequired.TextColor = new Color(Colors.BigButtonTextColor.ToArgb());
            _btnUpdateRequired.Text = Strings.UpdateRequiredButtonText;

            _closeButton = FindViewById<ImageView>(Resource.Id.ivClose);
        }
    }
}
