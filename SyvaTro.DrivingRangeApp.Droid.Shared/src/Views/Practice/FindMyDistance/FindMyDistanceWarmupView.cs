/*
 * Runs the warm-up screen that comes before find-my-distance practice. It inflates the layout,
 * binds the title, subtitle, distance tile, trajectory canvas, debug menu and demo button to the
 * view model, and sends taps on the ready button to a gesture detector. OnCreateView must run
 * InitializeUi, then InitializeDebugMenu, then InitializeBindings, because the bindings read the
 * fields that the first two set. While the fragment is paused and the activity has not ended,
 * ActivityForegroundService is started. Resuming, or the view model reporting ActivityEnded, stops
 * the service and reattaches the view model's UI events.
 */
using System;
using System.ComponentModel;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using Google.Android.Material.FloatingActionButton;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.Api.Range.Analysis.Parameters;
using SyvaTro.Api.Range.Measurements;
using SyvaTro.DrivingRangeApp.Droid.Shared.Animations;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Trajectory;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance
{
    public class FindMyDistanceWarmupView : BaseFindMyDistanceFragment<FindMyDistanceWarmupViewModel>
    {
        DebugMenuAdapter _debugMenuAdapter;
        /// <summary>
        /// Holds the property-changed subscription so OnDestroyView can dispose it.
        /// </summary>
        IDisposable _warmupEndedSubscription;
        string _skiaBackgroundImagePath;
        /// <summary>
        /// Binding target for the course background URL. The setter stores the value and loads the
        /// image in one expression, so _warmupTrajectoryView must already be found before the
        /// binding first sets it.
        /// </summary>
        public string SkiaBackgroundImagePath
        {
            get
            {
                return _skiaBackgroundImagePath;
            }
            set
            {
                _warmupTrajectoryView.SkiaScrollView.SkiaView.BackgroundImage.LoadImage(_skiaBackgroundImagePath = value);
            }
        }
        TrajectoryView _warmupTrajectoryView;
        ImageView _warmupBack;
        BigButton _iamreadyButton;
        View _indicator;
        TextView _parameterTileAsOverlayCellValue;
        TextView _parameterTileAsOverlayCellUnit;
        TextView _parameterTileAsOverlayCellTitle;
        /// <summary>
        /// Receives every touch on the ready button, so one tap and a double tap lead to different
        /// actions.
        /// </summary>
        GestureDetector _doubleTapGestureDetector;

        public FindMyDistanceWarmupView()
        {
        }

        protected FindMyDistanceWarmupView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the returned view comes from BindingInflate so the
            // MvvmCross bindings are attached to it.
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = this.BindingInflate(Resource.Layout.FindMyDistanceWarmupView, container, attachToRoot: false);

            InitializeUi(view);
            InitializeDebugMenu();
            InitializeBindings();

            // Subscribed last, after the bindings, so ActivityEnded changes can stop the service
            // for the rest of the view's life.
            _warmupEndedSubscription = ViewModel.WeakSubscribe(OnPropertyChanged);
            return view;
        }

        /// <summary>
        /// Reacts only when ActivityEnded changes to true; a change back to false, or any other
        /// property, does nothing.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ViewModel == null)
                return;

            if (e.PropertyName == nameof(ViewModel.ActivityEnded) && ViewModel.ActivityEnded)
            {
                StopService();
            }
        }

        void InitializeDebugMenu()
        {
            // The debug menu adapter and margin come only from an ActivityFlowHostView host. The
            // container is lifted by 96 dp at its bottom.
            if (Activity is ActivityFlowHostView flowHost)
            {
                _debugMenuAdapter = flowHost.DebugMenuAdapter;
                if (flowHost.DebugMenuContainer.LayoutParameters is FrameLayout.LayoutParams layoutParams)
                    layoutParams.SetMargins(0, 0, 0, (int)Conversions.DpToPx(96f, Context));
            }
        }

        void InitializeBindings()
        {
            using (var bindingSet = this.CreateBindingSet<FindMyDistanceWarmupView, FindMyDistanceWarmupViewModel>())
            {
                bindingSet.Bind(_warmupBack).For(v => v.BindClick()).To(vm => vm.CloseCommand);

                bindingSet.Bind(_iamreadyButton).For(v => v.Text).To(vm => vm.IAmReadyText);
                bindingSet.Bind(Title).To(vm => vm.WarmupText);
                bindingSet.Bind(SubTitle).To(vm => vm.HitAFewShotsToGetReadyText);
                // SubTitle hides once HasShots is true, while the indicator bound below becomes
                // visible, so the two swap after the first shot.
                bindingSet.Bind(SubTitle).For(v => v.BindHidden()).To(vm => vm.HasShots);

                bindingSet.Bind(_parameterTileAsOverlayCellValue).To(vm => vm.Value);
                bindingSet.Bind(_parameterTileAsOverlayCellUnit).To(vm => vm.Unit);
                bindingSet.Bind(_parameterTileAsOverlayCellTitle).To(vm => vm.DistanceTypeLiteral);

                bindingSet.Bind(_warmupTrajectoryView.SkiaScrollView).For(v => v.CanEnableDebug).To(vm => vm.IsDebugEnabled);
                // Bind() with no target binds the fragment itself, so changes reach the
                // SkiaBackgroundImagePath setter.
                bindingSet.Bind().For(v => v.SkiaBackgroundImagePath).To(vm => vm.TrajectoryModel.CourseModel.BackgroundImageUrl);
                bindingSet.Bind(_warmupTrajectoryView.SkiaScrollView.SkiaView).For(v => v.Rendering).To(vm => vm.TrajectoryModel.CourseModel.Rendering);
                bindingSet.Bind(_warmupTrajectoryView.OverlayView.OverlayViewsSource).For(v => v.ItemsSource).To(vm => vm.TrajectoryModel.CourseModel.Rendering.OverlayViews);
                bindingSet.Bind(_indicator).For(v => v.BindVisible()).To(vm => vm.HasShots);
                // Binds the adapter taken in InitializeDebugMenu, which is why that method runs
                // before this one.
                bindingSet.Bind(_debugMenuAdapter).For(v => v.ItemsSource).To(vm => vm.DebugMenuItems);

                bindingSet.Bind(DemoHitBallButton).For(v => v.BindVisible()).To(vm => vm.DemoModeEnabled);
                bindingSet.Bind(DemoHitBallButton).For(v => v.BindClick()).To(vm => vm.DemoSimulateShotCommand);
            }
        }

        /// <summary>
        /// Called on each resume. It sets an 80 dp bottom margin on the demo buttons row, and skips
        /// this when the row is absent or lacks margin parameters.
        /// </summary>
        void SetupDemoButtons()
        {
            if (DemoButtonsLinearLayout != null)
            {
                if (DemoButtonsLinearLayout.LayoutParameters is ViewGroup.MarginLayoutParams layoutParams)
                    layoutParams.BottomMargin = (int)Conversions.DpToPx(80f, Context);
            }
        }

        /// <summary>
        /// After pausing the canvas, starts the foreground service unless the activity has ended or
        /// the service is already running.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            _warmupTrajectoryView?.SkiaScrollView?.OnPause();

            if (ViewModel.ActivityEnded)
                return;

            if (Context != null && !ActivityForegroundService.IsRunning)
            {
                var serviceIntent = new Android.Content.Intent(Context, typeof(ActivityForegroundService));

                // From Android 8.0 (API 26) StartForegroundService is used, because the platform
                // restricts plain StartService while the app is in the background.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    Context.StartForegroundService(serviceIntent);
                }
                else
                {
                    Context.StartService(serviceIntent);
                }
            }
        }

        /// <summary>
        /// Stops the service before resuming the canvas and repositioning the demo buttons.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            StopService();

            _warmupTrajectoryView?.SkiaScrollView?.OnResume();

            SetupDemoButtons();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Disposing the subscription stops OnPropertyChanged from calling StopService after
            // the view is gone.
            _warmupEndedSubscription?.Dispose();

            _warmupTrajectoryView?.OverlayView.Dispose();
            _warmupTrajectoryView?.SkiaScrollView.Dispose();
            _doubleTapGestureDetector?.Dispose();
        }

        /// <summary>
        /// Does nothing unless the service is running. AttachUIEvents runs only after a running
        /// service has actually been stopped, so a resume without a prior background start leaves
        /// the view model's events untouched.
        /// </summary>
        void StopService()
        {
            if (Context != null && ActivityForegroundService.IsRunning)
            {
                var serviceIntent = new Android.Content.Intent(Context, typeof(ActivityForegroundService));
                Context.StopService(serviceIntent);

                ViewModel?.AttachUIEvents();
            }
        }

        /// <summary>
        /// Title and SubTitle are base-class properties assigned here; later bindings rely on every
        /// field set in this method.
        /// </summary>
        void InitializeUi(View view)
        {
            Title = view.FindViewById<TextView>(Resource.Id.warmupTitle);
            SubTitle = view.FindViewById<TextView>(Resource.Id.hitafewshotsLabel);
            _warmupTrajectoryView = view.FindViewById<TrajectoryView>(Resource.Id.warmupTrajectoryView);
            _warmupBack = view.FindViewById<ImageView>(Resource.Id.warmupBack);
            _iamreadyButton = view.FindViewById<BigButton>(Resource.Id.iamreadyButton);
            // Gives the ready button a fixed identifier that tests can look it up by.
            _iamreadyButton.SetTestIdentifier("FmdWarmupReadyButton");
            _indicator = view.FindViewById<View>(Resource.Id.indicator);

            _parameterTileAsOverlayCellValue = view.FindViewById<TextView>(Resource.Id.parameterTileAsOverlayCellValue);
            // The three overlay tile labels are all forced to the white color resource.
            _parameterTileAsOverlayCellValue.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.white, null)));

            _parameterTileAsOverlayCellUnit = view.FindViewById<TextView>(Resource.Id.parameterTileAsOverlayCellUnit);
            _parameterTileAsOverlayCellUnit.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.white, null)));

            _parameterTileAsOverlayCellTitle = view.FindViewById<TextView>(Resource.Id.parameterTileAsOverlayCellTitle);
            _parameterTileAsOverlayCellTitle.SetTextColor(new Color(ResourcesCompat.GetColor(Resources, Resource.Color.white, null)));

            // One tap runs IAmReadyCommand through DidClickIAmReadyButton; a double tap may open
            // the debug bar through IAmReadyButtonDoubleTap.
            _doubleTapGestureDetector = new GestureDetector(Activity, new DoubleTapGestureListener()
            {
                DoubleTapped = IAmReadyButtonDoubleTap,
                SingleTapped = DidClickIAmReadyButton
            });
            // Every touch on the button goes to IAmReadyButtonTouch, which feeds it to the
            // detector.
            _iamreadyButton.Touch += IAmReadyButtonTouch;
        }

        void IAmReadyButtonTouch(object sender, View.TouchEventArgs e)
        {
            // The null check covers touches that arrive after the detector has been disposed.
            _doubleTapGestureDetector?.OnTouchEvent(e.Event);
        }

        /// <summary>
        /// Does nothing unless debug is enabled and the host is an ActivityFlowHostView; otherwise
        /// it shows the debug bar in the host's container.
        /// </summary>
        void IAmReadyButtonDoubleTap()
        {
            if (!ViewModel.IsDebugEnabled)
                return;

            if (Activity is ActivityFlowHostView flowHostContainer)
                UIHelpers.ShowDebugBar(true, flowHostContainer.DebugMenuContainer, false);
        }

        void DidClickIAmReadyButton()
        {
            // The null-conditional makes a tap do nothing when no view model is attached.
            ViewModel?.IAmReadyCommand.Execute();
        }
    }
}
