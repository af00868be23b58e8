/*
 * Presents a full-screen dialog with a title, two messages and a dismiss button, all driven by
 * OutOfBoundsViewModel. InitializeUi looks up the views, colors the title and applies the title
 * font when an Activity is present. InitializeBindings then binds the texts, the button's click
 * command, its label, and a background color derived from IsDismissButtonActive. The back button
 * is ignored, so the dialog closes only through the dismiss command.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.ViewModels.OutOfBounds;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.OutOfBounds
{
    public class OutOfBoundsView : Bases.BaseFullScreenDialogFragment<OutOfBoundsViewModel>
    {
        #region Member Variables

        private TextView _outOfBoundsTitle;
        private TextView _outOfBoundsSmallMessage;
        private TextView _outOfBoundsBigMessage;
        private BigButton _outOfBoundsButton;

        #endregion
        #region Overrides - Fragment

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.OutOfBoundsView, container, false);
            // Views are looked up before the binding set is built, because the set targets these
            // fields.
            this.InitializeUi(view);
            this.InitializeBindings();
            return view;
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<OutOfBoundsView, OutOfBoundsViewModel>();
            // Bind without For uses the view's default target, which for a TextView is its text.
            set.Bind(_outOfBoundsTitle).To(vm => vm.Title);
            set.Bind(_outOfBoundsSmallMessage).To(vm => vm.SmallMessage);
            set.Bind(_outOfBoundsBigMessage).To(vm => vm.BigMessage);
            set.Bind(_outOfBoundsButton).For(v => v.BindClick()).To(vm => vm.DismissCommand);
            set.Bind(_outOfBoundsButton).For(v => v.BindText()).To(vm => vm.DismissButtonText);
            // The button color follows IsDismissButtonActive through
            // BoolToActivePassiveGrayColorConverter, so it changes whenever that flag changes.
            set.Bind(_outOfBoundsButton).For(v => v.BackgroundColor).To(vm => vm.IsDismissButtonActive)
                .WithConversion<BoolToActivePassiveGrayColorConverter>();
            set.Apply();
        }

        /// <summary>
        /// The empty body swallows back presses. Sealing it stops subclasses from bringing them
        /// back.
        /// </summary>
        protected override sealed void OnDialogBackPressed(object sender, EventArgs e)
        {
            //eat back button pure evil. 
        }

        #endregion
        #region Private Methods

        private void InitializeUi(View view)
        {
            // Activity can be null when the fragment is not attached. In that case no font is
            // applied, but the title color still is.
            var font = Activity != null ? TypefaceHelper.TitleFont(Activity.Assets) : null;
            _outOfBoundsTitle = view.FindViewById<TextView>(Resource.Id.outOfBoundsTitle);
            _outOfBoundsSmallMessage = view.FindViewById<TextView>(Resource.Id.outOfBoundsSmallMessage);
            _outOfBoundsBigMessage = view.FindViewById<TextView>(Resource.Id.outOfBoundsBigMessage);
            _outOfBoundsButton = view.FindViewById<BigButton>(Resource.Id.outOfBoundsButton);

            // The title color is set before the font check, so it applies even when the method
            // returns early.
            _outOfBoundsTitle.SetTextColor(Constants.Colors.OutOfBoundsTitleTextColor.ToAndroidColor());

            if (font == null) 
                return;
            
            _outOfBoundsTitle.Typeface = font;
            _outOfBoundsSmallMessage.Typeface = font;
            _outOfBoundsBigMessage.Typeface = font;
            _outOfBoundsButton.Typeface = font;
        }
        #endregion
    }
}
