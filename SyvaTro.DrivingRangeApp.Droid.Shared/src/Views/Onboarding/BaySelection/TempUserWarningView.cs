/*
 * Shows a warning screen to a temporary user. It offers to create a profile or sign in, and a
 * cancel option. Fonts and all texts are set once in InitializeUi from the Strings resources. The
 * two buttons bind to CreateProfileCommand and SignInCommand, and the cancel text's click binds to
 * CancelCommand. The content layout gets a negative bottom margin equal to a dimension resource.
 */
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding.BaySelection
{
    /// <summary>
    /// Only binds commands; it holds no state beyond the views it looks up.
    /// </summary>
    public class TempUserWarningView : BaseActivityFlowFragment<TempUserWarningViewModel>
    {
        private LinearLayout _tempUserWarningViewWarningContent;
        private TextView _tempUserWarningViewLifeTimeStatsTitle;
        private TextView _tempUserWarningViewLifeTimeStatsText;
        private Extensions.Views.BigButton _tempUserWarningViewCreateProfile;
        private Extensions.Views.BigButton _tempUserWarningViewSignIn;
        private TextView _tempUserWarningViewCancel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // InitializeUi runs before InitializeBindings because the bindings target the fields
            // it assigns.
            var view = this.BindingInflate(Resource.Layout.TempUserWarningView, container, false);
            InitializeUi(view);
            InitializeBindings();
            return view;
        }

        private void InitializeBindings()
        {

            var set = this.CreateBindingSet<TempUserWarningView, TempUserWarningViewModel>();

            // No For is given, so the buttons bind through their default binding target.
            set.Bind(_tempUserWarningViewCreateProfile).To(vm => vm.CreateProfileCommand);
            set.Bind(_tempUserWarningViewSignIn).To(vm => vm.SignInCommand);

            // The cancel option is a plain TextView, so its click is bound explicitly with
            // BindClick.
            set.Bind(_tempUserWarningViewCancel).For(v => v.BindClick()).To(vm => vm.CancelCommand);

            set.Apply();
        }

        private void InitializeUi(View view)
        {
            _tempUserWarningViewWarningContent = view.FindViewById<LinearLayout>(Resource.Id.tempUserWarningView_warningContent);
            _tempUserWarningViewLifeTimeStatsTitle = view.FindViewById<TextView>(Resource.Id.tempUserWarningView_lifeTimeStatsTitle);
            _tempUserWarningViewLifeTimeStatsText = view.FindViewById<TextView>(Resource.Id.tempUserWarningView_lifeTimeStatsText);
            _tempUserWarningViewCreateProfile = view.FindViewById<DrivingRangeApp.Droid.Shared.Extensions.Views.BigButton>(Resource.Id.tempUserWarningView_createProfile);
            _tempUserWarningViewSignIn = view.FindViewById<DrivingRangeApp.Droid.Shared.Extensions.Views.BigButton>(Resource.Id.tempUserWarningView_signIn);
            _tempUserWarningViewCancel = view.FindViewById<TextView>(Resource.Id.tempUserWarningView_cancel);

            // GetDimension returns pixels as a float, and the cast truncates it. For example,
            // 24.75 becomes 24, and the bottom margin becomes -24.
            var borderRadius = (int)Resources.GetDimension(Resource.Dimension.TempUserWarningBorderRadius);
            var layoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // The negative margin makes the content extend below its parent's bottom edge by the
            // border radius.
            layoutParams.BottomMargin = -1 * borderRadius;
            // These parameters replace any that the layout file set on the content view.
            _tempUserWarningViewWarningContent.LayoutParameters = layoutParams;

            var titleFont = TypefaceHelper.TitleFont(Activity.Assets);
            var regularFont = TypefaceHelper.Regular(Activity.Assets);

            _tempUserWarningViewLifeTimeStatsTitle.Typeface = titleFont;
            _tempUserWarningViewCancel.Typeface = regularFont;

            // Texts are assigned directly rather than bound, so they stay fixed after the view is
            // created.
            _tempUserWarningViewLifeTimeStatsTitle.Text = Strings.TempUserWarningTitle;
            _tempUserWarningViewLifeTimeStatsText.Text = Strings.TempUserWarningText;
            _tempUserWarningViewCreateProfile.Text = Strings.PlayerCreateProfileTileText;
            _tempUserWarningViewSignIn.Text = Strings.LifetimeSignInOption;
            _tempUserWarningViewCancel.Text = Strings.Cancel;
        }

    }
}
