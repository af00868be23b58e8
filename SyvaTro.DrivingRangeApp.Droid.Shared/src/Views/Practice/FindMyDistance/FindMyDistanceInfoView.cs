/*
 * Shows the Find My Distance intro screen: inflates a bound layout, fills its texts from the view
 * model and connects the continue and back buttons to the view model's commands. The click
 * subscriptions go into one CompositeDisposable, which lives as long as the fragment and is
 * released in OnDestroy. On each resume the demo buttons container's bottom margin is adjusted.
 */
using System;
using System.Reactive.Disposables;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance.Subviews;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;
using ReactiveUI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance
{
    public class FindMyDistanceInfoView : BaseActivityFlowFragment<FindMyDistanceInfoViewModel>
    {
        /// <summary>
        /// Holds every click-to-command subscription made in InitializeUi, so that all of them can
        /// be released together in OnDestroy.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        public FindMyDistanceInfoView()
        {
        }

        protected FindMyDistanceInfoView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is not returned; the view shown is the one inflated through the
            // MvvmCross binding inflater below.
            base.OnCreateView(inflater, container, savedInstanceState);
            var rootView = this.BindingInflate(Resource.Layout.FindMyDistanceInfoView, container, false);
            // The view model is read here, so it must already be set when OnCreateView runs.
            InitializeUi(rootView);

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Runs on every resume, so the margin is set again each time the fragment comes back
            // to the foreground.
            SetupDemoButtons();
        }

        public override void OnDestroy()
        {
            // Clear disposes the subscriptions, which detaches the button clicks from the
            // commands, before the container itself is disposed.
            _compositeDisposable.Clear();
            _compositeDisposable.Dispose();

            base.OnDestroy();
        }

        private void SetupDemoButtons()
        {
            //Adjusting demo mode buttons placement
            if (DemoButtonsLinearLayout != null)
            {
                // The margin is changed only when the container's layout parameters support
                // margins; otherwise nothing happens.
                if (DemoButtonsLinearLayout.LayoutParameters is ViewGroup.MarginLayoutParams layoutParam)
                {
                    // The margin is 80 passed through Conversions.DpToPx with the fragment's
                    // Context, cast to int.
                    layoutParam.BottomMargin = (int) Conversions.DpToPx(80f, Context);
                }
            }
        }

        private void InitializeUi(View view)
        {
            var backButton = view.FindViewById<ImageView>(Resource.Id.backButton);
            var image = view.FindViewById<ImageView>(Resource.Id.image);
            var topTitle = view.FindViewById<TextView>(Resource.Id.topTitle);
            var bottomTitle = view.FindViewById<TextView>(Resource.Id.bottomTitle);
            var description = view.FindViewById<TextView>(Resource.Id.description);
            var continueButton = view.FindViewById<BigButton>(Resource.Id.continueButton);

            continueButton.SetTestIdentifier("FmdInfoContinueButton");
            
            // Rounded corners are applied through an outline provider built with the Context and
            // the value 5.
            image?.AddOutlineProvider(new RoundedCornersOutlineProvider(Context, 5));
            // Null-conditional calls skip any view that is not found in the inflated layout.
            topTitle?.Let(v => { v.Text = ViewModel.FindMyDistanceImageTopTitle; });
            bottomTitle?.Let(v => { v.Text = ViewModel.FindMyDistanceImageBottomTitle; });
            description?.Let(v => { v.Text = ViewModel.DescriptionText; });
            continueButton?.Let(v => { v.Text = ViewModel.ContinueButtonText; });
            
            // InvokeCommand runs ContinueCommand on each click.
            continueButton?.ObservableFromClick().InvokeCommand(ViewModel.ContinueCommand)
                .DisposeWith(_compositeDisposable);
            backButton?.ObservableFromClick().InvokeCommand(ViewModel.CloseCommand).DisposeWith(_compositeDisposable);
        }
    }
}
