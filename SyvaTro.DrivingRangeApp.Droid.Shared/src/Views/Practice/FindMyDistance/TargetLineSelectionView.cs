/*
 * A fragment that builds a DispersionView in code, adds it to the inflated layout's root
 * ConstraintLayout, and then binds that view and the layout's controls to a
 * TargetLineSelectionViewModel. OnCreateView must create _dispersionView before InitializeUI and
 * InitializeBindings run, because both the bindings and the SkiaBackgroundImagePath setter reach
 * into its child views. The background image URL reaches the Skia view through that setter. Resume
 * and pause are passed on to the Skia scroll view. OnDestroyView removes the done-button handler
 * and disposes the overlay and scroll views.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Overlay;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Dispersion;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance
{
    public class TargetLineSelectionView : BaseFindMyDistanceFragment<TargetLineSelectionViewModel>
    {
        /// <summary>
        /// Created in code rather than inflated from the layout; its OverlayView and SkiaScrollView
        /// are disposed in OnDestroyView.
        /// </summary>
        private DispersionView _dispersionView;
        private string _skiaBackgroundImagePath;
        private ImageView _ivBack;
        private BigButton _btnDone;

        public string SkiaBackgroundImagePath
        {
            get => _skiaBackgroundImagePath;
            // One expression stores the value and hands it to LoadImage. The setter dereferences
            // _dispersionView, so a value assigned before OnCreateView has created that view
            // throws instead of being stored.
            set => _dispersionView.SkiaScrollView.SkiaView.BackgroundImage.LoadImage(_skiaBackgroundImagePath = value);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call runs for its side effects only; its return value is discarded, and the
            // view inflated below is returned instead.
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.TargetLineSelectionView, container, false);

            var clRootView = view.FindViewById<ConstraintLayout>(Resource.Id.clRootView);

            // A generated id keeps the code-created view from clashing with ids defined in the
            // layout.
            _dispersionView = new DispersionView(Context)
            {
                Id = View.GenerateViewId()
            };

            _dispersionView.OverlayView.SetTestIdentifier("TargetSelectionOverlay");

            // No layout parameters are passed, so the view gets the ConstraintLayout's default
            // parameters.
            clRootView.AddView(_dispersionView);

            // InitializeUI must run first, because the binding set reads _ivBack, _btnDone, Title
            // and SubTitle when the bindings are declared.
            InitializeUI(view);
            InitializeBindings();

            return view;
        }

        private void InitializeBindings()
        {
            using (var set = this.CreateBindingSet<TargetLineSelectionView, TargetLineSelectionViewModel>())
            {
                // BindClick turns taps on the back image into executions of CloseCommand.
                set.Bind(_ivBack).For(v => v.BindClick()).To(vm => vm.CloseCommand);
                set.Bind(_btnDone).For(v => v.Text).To(vm => vm.ButtonText);
                set.Bind(SubTitle).To(vm => vm.SubTitle);
                set.Bind(Title).To(vm => vm.Title);
                // Bind() with no target binds the fragment itself, so each new BackgroundImageUrl
                // passes through the SkiaBackgroundImagePath setter and is loaded into the Skia
                // background.
                set.Bind().For(v => v.SkiaBackgroundImagePath).To(vm => vm.TargetLineSelectionModel.BackgroundImageUrl);
                set.Bind(_dispersionView.SkiaScrollView).For(v => v.ImageScaleFactor).To(vm => vm.TargetLineSelectionModel.ImageScaleFactor);
                set.Bind(_dispersionView.SkiaScrollView).For(v => v.CanEnableDebug).To(vm => vm.CanEnableDebug);
                set.Bind(_dispersionView.SkiaScrollView.SkiaView).For(v => v.Rendering).To(vm => vm.TargetLineSelectionModel.Rendering);
                set.Bind(_dispersionView.OverlayView.OverlayViewsSource).For(v => v.ItemsSource).To(vm => vm.TargetLineSelectionModel.Rendering.OverlayViews);
            }
        }

        /// <summary>
        /// Moves the base fragment's demo buttons above the bottom edge. Nothing happens if the
        /// layout is absent or its parameters carry no margins. The method runs on every resume and
        /// sets the same margin each time.
        /// </summary>
        private void SetupDemoButtons()
        {
            if (DemoButtonsLinearLayout != null && DemoButtonsLinearLayout.LayoutParameters is ViewGroup.MarginLayoutParams layoutParams)
            {
                // DpToPx scales by screen density, so at density 2.0 the 80 dp margin becomes 160
                // px. The int cast drops any fraction.
                layoutParams.BottomMargin = (int)Conversions.DpToPx(80, Context);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Paired with the OnPause forwarding below. The null checks cover a resume before any
            // view has been created.
            _dispersionView?.SkiaScrollView?.OnResume();

            SetupDemoButtons();
        }

        public override void OnPause()
        {
            base.OnPause();
            _dispersionView?.SkiaScrollView?.OnPause();
        }

        public override void OnDestroyView()
        {
            // Removing the handler before the base call stops the button from holding a reference
            // to this fragment after its view is gone.
            if (_btnDone != null)
            {
                _btnDone.Click -= Done_Click;
            }

            if (_dispersionView != null)
            {
                // Disposes both code-created children of the DispersionView. A later OnCreateView
                // builds a new DispersionView.
                _dispersionView?.OverlayView?.Dispose();
                _dispersionView?.SkiaScrollView?.Dispose();
            }

            base.OnDestroyView();
        }

        private void InitializeUI(View view)
        {
            _ivBack = view.FindViewById<ImageView>(Resource.Id.ivBack);
            SubTitle = view.FindViewById<TextView>(Resource.Id.tvClubSelectionSubtitle);
            Title = view.FindViewById<TextView>(Resource.Id.tvTargetLineSelectionTitle);

            _btnDone = view.FindViewById<BigButton>(Resource.Id.btnDone);
            _btnDone.SetTestIdentifier("TargetSelectionConfirmButton");
            _btnDone.Click += Done_Click;
        }

        /// <summary>
        /// The done button uses a plain click handler rather than a binding. When ViewModel is
        /// null, the tap does nothing.
        /// </summary>
        private void Done_Click(object sender, EventArgs e)
        {
            ViewModel?.ContinueCommand.Execute();
        }
    }
}
