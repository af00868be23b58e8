/*
 * Runs the screen of a club-distance practice activity: a course rendering with shot trajectories,
 * a horizontal slider of the shots taken, and circular menu buttons for ball conversion, next club
 * and home. OnCreateView looks up views, builds menu items, the ring and the snackbar, applies
 * MvvmCross bindings, then subscribes to the view model's PropertyChanged. OnPropertyChanged turns
 * specific property changes into MotionLayout transitions, slider scrolls, button colors and
 * snackbar visibility. While the activity has not ended, pausing starts ActivityForegroundService;
 * resuming, or the activity ending, stops it and reattaches the view model's UI events. Both
 * MotionLayouts report to this fragment, which mirrors their progress into
 * ViewModel.DidTransition.
 */
using System;
using Android.Animation;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Motion.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyvaTro.AppCore;
using SyvaTro.AppCore.Golf;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.ImageLoading.Glide;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Trajectory;
using SyvaTro.DrivingRangeApp.Droid.Views.Practice.BasePractice;
using SyvaTro.DrivingRangeApp.Droid.Views.Practice.FindMyDistance.Shots;
using SyvaTro.DrivingRangeApp.Models.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Shared.Constants;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Targets;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;
using Xam.Animations;
using Android.Content;
using Android.Graphics.Drawables;
using static MvvmCross.Binding.BindingContext.MvxBindingContextOwnerExtensions;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Practice.FindMyDistance
{
    /// <summary>
    /// Acts as the transition listener for both MotionLayouts, so starting and completing
    /// transitions on either one writes to the same ViewModel.DidTransition flag.
    /// </summary>
    public class FindMyDistanceView : BaseActivityFlowFragment<FindMyDistanceViewModel>,
        MotionLayout.ITransitionListener
    {
        /// <summary>
        /// Backing field for SkiaViewBackgroundImagePath, which the binding set fills from the
        /// course's background image URL.
        /// </summary>
        private string _skiaViewBackgroundImagePath;
        
        /// <summary>
        /// _mainContainer is also handed to every MenuItem and to the snackbar as their container,
        /// so it must be found before those are built.
        /// </summary>
        private MotionLayout _findMyDistanceClubOverlay,
            _mainContainer;

        private TrajectoryView _trajectoryView;

        private TextView _clubTitleLabel,
            _clubIndexLabel,
            _currentClubLabel,
            _generatingYourReportLabel,
            _findReportsUnderActivitiesLabel;

        private View _roundedClubContainer;
        private MvxRecyclerView _rvShotSlider;

        /// <summary>
        /// Taken from the host activity; it stays null when the host is not an
        /// ActivityFlowHostView, and ToggleDebugMenu only touches it inside that same type check.
        /// </summary>
        private DebugMenuAdapter _debugMenuAdapter;
        private PopoverInfoView _popoverInfoView;
        private SnackbarView _snackbar;

        private QuavitoCircleView _cvConvert;
        private TextView _tvBallConversion;
        private MenuItem _ballConvertMenuItem;

        private QuavitoCircleView _cvHome;

        private QuavitoCircleView _cvAction;
        private PulsingRingView _ringView;
        private TextView _tvAction;
        private MenuItem _actionMenuItem;

        /// <summary>
        /// Fed by the home button's touch events: a single tap ends the session and a double tap
        /// opens the debug menu.
        /// </summary>
        private GestureDetector _doubleTapGestureDetector;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflating through BindingInflate lets bindings declared in the layout attach to this
            // fragment's binding context.
            var view = this.BindingInflate(Resource.Layout.fragment_practice_find_my_distance, container, false);

            // Order matters: InitializeUi finds _mainContainer and _cvAction, which
            // InitializeMenuButtons and InitializeSnackBar use, and InitializeBindings refers to
            // fields set by all of the earlier steps.
            InitializeUi(view);
            InitializeDebugMenu();
            InitializeMenuButtons(view);
            InitializeRingView(view);
            InitializeSnackBar(view);
            InitializeBindings();

            // ClubTitle is not part of the binding set, so the first value is copied here and
            // later values arrive through the ClubTitle case in OnPropertyChanged.
            _clubTitleLabel.Text = ViewModel.ClubTitle;

            // The matching removal is in Dispose.
            ViewModel.PropertyChanged += OnPropertyChanged;

            return view;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores notifications that arrive once the view model is gone.
            if (ViewModel is null)
                return;

            switch (e.PropertyName)
            {
                case nameof(ViewModel.ActionButtonState):
                    UpdateActionButtonColor(ViewModel.ActionButtonState);
                    break;

                case nameof(ViewModel.SelectedShotModel):
                {
                    // IndexOf returns -1 when the selected model is not in ShotsTaken, and the
                    // clamp turns that into 0; for example -1 scrolls to the first shot and 3
                    // scrolls to the fourth.
                    var index = ViewModel.ShotsTaken.IndexOf(ViewModel.SelectedShotModel);
                    _rvShotSlider.SmoothScrollToPosition(index <= 0 ? 0 : index);
                    break;
                }

                case nameof(ViewModel.ActivityEnded):
                {
                    // Only a change to true stops the service; a change to false leaves it alone.
                    if (ViewModel.ActivityEnded)
                    {
                        StopService();
                    }

                    break;
                }

                case nameof(ViewModel.Normalized):
                    // Normalized on uses the premium ball color; off returns to steel gray, the
                    // same color the convert MenuItem starts with.
                    _ballConvertMenuItem.SetCircleColor(ViewModel.Normalized ? Constants.Colors.PremiumBallColor.ToAndroidColor() : new Color(ContextCompat.GetColor(Activity, Resource.Color.steel_gray)));
                    break;

                case nameof(ViewModel.DeletedShotModel):
                    // A pending deleted shot shows the undo snackbar, and clearing it dismisses
                    // the snackbar. Its click and dismiss commands, bound below, undo or confirm
                    // the deletion.
                    if (ViewModel.DeletedShotModel is not null)
                        _snackbar.Show();
                    else
                    {
                        _snackbar.Dismiss();
                    }
                    break;

                case nameof(ViewModel.RestoredIndex):
                {
                    // Only a restore at index 0 jumps the slider back to the start; other restored
                    // indexes cause no scroll here.
                    if (ViewModel.RestoredIndex == 0)
                    {
                        _rvShotSlider.ScrollToPosition(0);
                    }
                    break;
                }

                case nameof(ViewModel.IsLastClub):
                {
                    // Swaps the chevron for a checkmark on the last club; nothing here swaps it
                    // back when the value turns false.
                    if (ViewModel.IsLastClub)
                    {
                        _actionMenuItem.IconResource = Resource.Drawable.ic_tabbar_done_checkmark;
                    }
                    break;
                }
                case nameof(ViewModel.IsGeneratingReportOverlayVisible):
                {
                    // Any change to this property, true or false, runs the hide-action-button
                    // transition to its end over 1000 ms.
                    _mainContainer.SetTransition(Resource.Id.hide_action_button_transition, Resource.Id.slide_move_transition);
                    _mainContainer.SetTransitionDuration(1000);
                    _mainContainer.TransitionToEnd();
                    break;
                }
                case nameof(ViewModel.IsTransitioning):
                    // True sends both layouts to their start state and false to their end state;
                    // see ToggleOverlays.
                    ToggleOverlays(ViewModel.IsTransitioning);
                    break;

                case nameof(ViewModel.ClubTitle):
                    _clubTitleLabel.Text = ViewModel.ClubTitle;
                    // PostInvalidate queues the redraw through the view's message loop rather than
                    // drawing at once.
                    _clubTitleLabel.PostInvalidate();
                    break;
            }
        }


        private void InitializeDebugMenu()
        {
            // The debug menu belongs to the host activity, so nothing is set up under any other
            // host.
            if (Activity is ActivityFlowHostView activityFlowHostView)
            {
                _debugMenuAdapter = activityFlowHostView.DebugMenuAdapter;

                if (activityFlowHostView.DebugMenuContainer.LayoutParameters is FrameLayout.LayoutParams layoutParams)
                {
                    // Pushes the debug menu container down by a 96 dp top margin, converted to
                    // pixels for the current screen.
                    layoutParams.SetMargins(0, (int) Conversions.DpToPx(96, Context), 0, 0);
                }
            }
        }

        private void UpdateActionButtonColor(
            FindMyDistanceViewModel.FindMyDistanceActionButtonState actionButtonState)
        {
            // Started greys the button and stops the pulsing ring; Ready and Done start the ring
            // and differ only in color, and Done also tags the button for tests. Other values only
            // redraw.
            switch (actionButtonState)
            {
                case FindMyDistanceViewModel.FindMyDistanceActionButtonState.Started:
                    _ringView!.StopRingAnimations();
                    _actionMenuItem.SetCircleColor(QuavitoColors.Grey.ToAndroidColor());
                    break;

                case FindMyDistanceViewModel.FindMyDistanceActionButtonState.Done:
                    _ringView!.StartRingAnimations();
                    _actionMenuItem.SetCircleColor(Constants.Colors.FindMyDistanceActionButtonDoneColor.ToAndroidColor());
                    _cvAction.SetTestIdentifier("ActionButtonDone");
                    break;

                case FindMyDistanceViewModel.FindMyDistanceActionButtonState.Ready:
                    _ringView!.StartRingAnimations();
                    _actionMenuItem.SetCircleColor(Constants.Colors.SyvaTroOrange.ToAndroidColor());
                    break;
            }

            // Redraws the action button for every state, including unmatched ones.
            _cvAction!.Invalidate();
        }


        /// <summary>
        /// shouldStretch true sends both layouts to their start constraint sets, false to their end
        /// sets.
        /// </summary>
        private void ToggleOverlays(bool shouldStretch)
        {
            if (shouldStretch)
            {
                _mainContainer?.TransitionToStart();
                _findMyDistanceClubOverlay?.TransitionToStart();
            }
            else
            {
                // On the last club, the end constraint set fetched with this id is edited so the
                // popover ends gone and fully transparent. The report-overlay case in
                // OnPropertyChanged uses the same id, so it sees this edit too.
                if (ViewModel.IsLastClub)
                {
                    var setActionButtonToHome = _mainContainer!.GetConstraintSet(Resource.Id.hide_action_button_transition);

                    var popoverConstraint = setActionButtonToHome.GetConstraint(Resource.Id.popover_view);
                    var propertySet = popoverConstraint.PropertySet;

                    propertySet.Visibility = (int) ViewStates.Gone;
                    propertySet.Alpha = 0f;
                }

                _mainContainer?.TransitionToEnd();
                _findMyDistanceClubOverlay?.TransitionToEnd();
            }
        }

        private void InitializeBindings()
        {
            // Disposing the set at the end of the using block applies all the bindings described
            // inside it.
            using (var bindingSet = this.CreateBindingSet<FindMyDistanceView, FindMyDistanceViewModel>())
            {
                bindingSet.Bind(_trajectoryView.SkiaScrollView).For(v => v.CanEnableDebug)
                    .To(vm => vm.IsDebugEnabled);

                // Bind() with no target binds to the fragment itself, so the
                // SkiaViewBackgroundImagePath setter runs whenever the URL changes.
                bindingSet.Bind().For(v => v.SkiaViewBackgroundImagePath)
                    .To(vm => vm.TrajectoryModel.CourseModel.BackgroundImageUrl);

                bindingSet.Bind(_trajectoryView.SkiaScrollView.SkiaView).For(v => v.Rendering)
                    .To(vm => vm.TrajectoryModel.CourseModel.Rendering);

                bindingSet.Bind(_trajectoryView.OverlayView.OverlayViewsSource).For(v => v.ItemsSource)
                    .To(vm => vm.TrajectoryModel.CourseModel.Rendering.OverlayViews);

                bindingSet.Bind(_clubIndexLabel).To(vm => vm.ClubIndexText);

                bindingSet.Bind(_currentClubLabel).To(vm => vm.CurrentClubText);

                bindingSet.Bind(_generatingYourReportLabel).To(vm => vm.GeneratingYourReportText);

                bindingSet.Bind(_findReportsUnderActivitiesLabel).To(vm => vm.ReportsUnderActivitiesText);

                // The slider's adapter shows ShotsTaken; this is the same list OnPropertyChanged
                // searches to scroll to the selected shot.
                bindingSet.Bind(_rvShotSlider.Adapter).For(v => v.ItemsSource).To(vm => vm.ShotsTaken);

                // A long press deletes a shot; the deletion comes back through DeletedShotModel
                // and shows the snackbar.
                bindingSet.Bind(_rvShotSlider).For(v => v.ItemLongClick).To(vm => vm.ShotDeletedCommand);

                // Tapping the action button runs NextClubCommand, whatever color or icon the
                // button shows.
                bindingSet.Bind(_cvAction).For(v => v.BindClick()).To(vm => vm.NextClubCommand);

                bindingSet.Bind(_tvAction).To(vm => vm.ActionButtonText);

                bindingSet.Bind(_cvConvert).For(v => v.BindClick()).To(vm => vm.ToggleBallConversionCommand);

                bindingSet.Bind(_popoverInfoView).For(v => v.BindVisible()).To(vm => vm.ShowPopover);

                bindingSet.Bind(_popoverInfoView).For(v => v.ActionText).To(vm => vm.PopoverActionText);

                bindingSet.Bind(_popoverInfoView).For(v => v.Text).To(vm => vm.PopoverText);

                // Tapping the popover's action label skips the current club.
                bindingSet.Bind(_popoverInfoView.ActionTextView).For(v => v.BindClick()).To(vm => vm.SkipClubCommand);

                // The demo shot button's visibility and click come from the view model's demo
                // mode.
                bindingSet.Bind(DemoHitBallButton).For(v => v.BindVisible()).To(vm => vm.DemoModeEnabled);

                bindingSet.Bind(DemoHitBallButton).For(v => v.BindClick()).To(vm => vm.DemoSimulateShotCommand);

                bindingSet.Bind(_snackbar).For(v => v.Text).To(vm => vm.SnackbarText);
                bindingSet.Bind(_snackbar).For(v => v.ActionText).To(vm => vm.SnackbarActionText);
                // The snackbar's action click undoes the deletion and its dismissal confirms it.
                bindingSet.Bind(_snackbar).For(v => v.ClickCommand).To(vm => vm.UndoDeletedShotCommand);
                bindingSet.Bind(_snackbar).For(v => v.DismissCommand).To(vm => vm.ConfirmDeletedShotCommand);
            }
        }

        /// <summary>
        /// Exists as a binding target; the setter both stores the path and starts loading the
        /// image.
        /// </summary>
        public string SkiaViewBackgroundImagePath
        {
            get => _skiaViewBackgroundImagePath;
            set
            {
                // The assignment expression stores the value first and then passes that same value
                // to LoadImage.
                _trajectoryView.SkiaScrollView.SkiaView.BackgroundImage.LoadImage(_skiaViewBackgroundImagePath = value);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // The Skia view is paused on every pause, even after the activity has ended.
            _trajectoryView?.SkiaScrollView?.OnPause();

            // Once the activity has ended, no service is started on pause.
            if (ViewModel.ActivityEnded)
            {
                return;
            }

            // Starts the service only if none is running, so repeated pauses do not start it
            // again.
            if (Context is not null && !ActivityForegroundService.IsRunning)
            {
                var serviceIntent = new Intent(Context, typeof(ActivityForegroundService));

                // From Android 8.0 (API 26) on, services are started with StartForegroundService;
                // earlier versions use StartService.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    Context.StartForegroundService(serviceIntent);
                }
                else
                {
                    Context.StartService(serviceIntent);
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Stops any service started on pause; StopService also reattaches the view model's UI
            // events, but only if a service was running.
            StopService();
            // Applies the demo buttons' bottom margin each time the screen resumes.
            SetupDemoButtons();
            _trajectoryView?.SkiaScrollView?.OnResume();
        }

        public override bool OnBackButtonPressed()
        {
            // Back ends the whole session and returns true so the press is consumed; a single tap
            // on home leads here too.
            ViewModel.EndSessionCommand.Execute();
            return true;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // The trajectory view's overlay and Skia view are disposed with the fragment's view.
            _trajectoryView?.OverlayView?.Dispose();
            _trajectoryView?.SkiaScrollView?.Dispose();
        }

        private void StopService()
        {
            // Does nothing when no context is available or the service is not running.
            if (Context is not null && ActivityForegroundService.IsRunning)
            {
                var serviceIntent = new Intent(Context, typeof(ActivityForegroundService));

                Context.StopService(serviceIntent);
                // The view model's UI events are reattached only after a running service has been
                // stopped.
                ViewModel?.AttachUIEvents();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handlers added in OnCreateView and InitializeMenuButtons.
                if (ViewModel != null)
                {
                    ViewModel.PropertyChanged -= OnPropertyChanged;
                }

                if (_cvHome != null)
                {
                    _cvHome.Touch -= HomeButtonTouch;
                }

                // Clearing the listeners stops both MotionLayouts from calling back into this
                // fragment after disposal.
                _mainContainer?.SetTransitionListener(null);
                _findMyDistanceClubOverlay?.SetTransitionListener(null);
            }

            base.Dispose(disposing);
        }

        #region ITransitionListener

        public void OnTransitionCompleted(MotionLayout motionLayout, int currentId)
        {
            // Set true when a transition finishes; since both layouts report here, the most recent
            // event from either one decides the value.
            ViewModel.DidTransition = true;
        }

        public void OnTransitionStarted(MotionLayout motionLayout, int startId, int endId)
        {
            // Set false as soon as either layout starts a transition.
            ViewModel.DidTransition = false;
        }

        public void OnTransitionChange(MotionLayout motionLayout, int startId, int endId, float progress)
        {
        }

        public void OnTransitionTrigger(MotionLayout motionLayout, int triggerId, bool positive, float progress)
        {
        }

        #endregion ITransitionListener

        /// <summary>
        /// Adjusts how the presenter shows this fragment.
        /// </summary>
        public override MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            var attribute = base.PresentationAttribute(request);

            if (attribute is MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentationAttribute fragmentAttribute)
            {
                // AddFragment and AddToBackStack are both turned off, so the fragment is not added
                // alongside existing content and is not put on the back stack.
                fragmentAttribute.AddFragment = false;
                fragmentAttribute.AddToBackStack = false;
            }

            return attribute;
        }

        #region INITIALIZE

        private void InitializeUi(View view)
        {
            _mainContainer = view.FindViewById<MotionLayout>(Resource.Id.main_container);
            // Registers this fragment as listener on both MotionLayouts; the null-conditional
            // calls skip a layout that was not found.
            _mainContainer?.SetTransitionListener(this);

            _findMyDistanceClubOverlay = view.FindViewById<MotionLayout>(Resource.Id.find_my_distance_club_overlay);
            _findMyDistanceClubOverlay?.SetTransitionListener(this);

            _trajectoryView = view.FindViewById<TrajectoryView>(Resource.Id.trajectory_view);
            // Gives the trajectory view a fixed content description, which identifies it to
            // accessibility tools and UI tests.
            _trajectoryView.ContentDescription = "FindMyDistanceTrajectoryView";

            _clubTitleLabel = view.FindViewById<TextView>(Resource.Id.tv_club_title_content);
            _clubIndexLabel = view.FindViewById<TextView>(Resource.Id.tv_club_index);
            _roundedClubContainer = view.FindViewById<View>(Resource.Id.rounded_club_container_view);
            _currentClubLabel = view.FindViewById<TextView>(Resource.Id.tv_current_club);
            _generatingYourReportLabel = view.FindViewById<TextView>(Resource.Id.tv_generating_your_report);
            _findReportsUnderActivitiesLabel = view.FindViewById<TextView>(Resource.Id.tv_find_reports_under_activities);

            _rvShotSlider = view.FindViewById<MvxRecyclerView>(Resource.Id.ShotSlider);
            _rvShotSlider.SetTestIdentifier("ShotList");

            // A grid with span count 1 in horizontal orientation lays the shots out as a single
            // row scrolling left to right.
            var layoutManager = new MvxGuardedGridLayoutManager(Context, 1)
            {
                Orientation = LinearLayoutManager.Horizontal,
                ReverseLayout = false
            };

            _rvShotSlider.SetLayoutManager(layoutManager);
            _rvShotSlider.AddItemDecoration(new ShotSliderItemDecoration(Context));
            _rvShotSlider.ItemTemplateId = Resource.Layout.cell_find_my_distance_shots;
            // The adapter shares this fragment's binding context so each cell can bind to its
            // shot.
            _rvShotSlider.Adapter = new ShotSliderRecyclerAdapter((IMvxAndroidBindingContext) BindingContext);

            // Apply a round outline to the club container.
            _roundedClubContainer.OutlineProvider = new CircleOutlineProvider();
            // Without ClipToOutline the outline provider would only shape the shadow; with it the
            // container's content is cut to the circle.
            _roundedClubContainer.ClipToOutline = true;

            _popoverInfoView = view.FindViewById<PopoverInfoView>(Resource.Id.popover_view);
        }

        private void InitializeMenuButtons(View view)
        {
            _cvConvert = view.FindViewById<QuavitoCircleView>(Resource.Id.convert_btn);
            _tvBallConversion = view.FindViewById<TextView>(Resource.Id.tv_ball_conversion);
            // The convert button starts steel gray, the same color OnPropertyChanged uses when
            // Normalized is false.
            _ballConvertMenuItem = new MenuItem(Activity, MenuType.FindMyDistanceBallConversion, _cvConvert, _mainContainer, _tvBallConversion, ViewModel.BallConversionName, Resource.Drawable.ic_selectableitem_convert, new Color(ContextCompat.GetColor(Activity, Resource.Color.steel_gray)));

            _cvAction = view.FindViewById<QuavitoCircleView>(Resource.Id.cv_action);
            _cvAction.SetTestIdentifier("ActionButton");

            _tvAction = view.FindViewById<TextView>(Resource.Id.tv_action);
            // The action button starts grey with a chevron; UpdateActionButtonColor and the
            // IsLastClub case change its color and icon later.
            _actionMenuItem = new MenuItem(Activity, MenuType.FindMyDistanceClubBestDistance, 
                _cvAction, _mainContainer, _tvAction, ViewModel.ActionButtonText, 
                Resource.Drawable.ic_botnavbar_chevron, QuavitoColors.Grey.ToAndroidColor());

            _cvHome = view.FindViewById<QuavitoCircleView>(Resource.Id.home_btn);
            _cvHome.SetTestIdentifier("HomeButton");
            var homeLabel = view.FindViewById<TextView>(Resource.Id.tv_home_btn);
            // No reference to the home MenuItem is kept; only its construction matters here.
            _ = new MenuItem(Activity, MenuType.FindMyDistanceHome, _cvHome, _mainContainer, 
                homeLabel, ViewModel.HomeName, Resource.Drawable.ic_tabbar_cross_circle, Color.White);
            
            _doubleTapGestureDetector = new GestureDetector(Activity, new DoubleTapGestureListener
            {
                DoubleTapped = ToggleDebugMenu,
                SingleTapped = () => OnBackButtonPressed()
            });

            // Raw touches on home go to the gesture detector; the handler is removed in Dispose.
            _cvHome.Touch += HomeButtonTouch;
        }

        private void InitializeRingView(View view)
        {
            _ringView = view.FindViewById<PulsingRingView>(Resource.Id.pulsing_ring_view);
            // The ring is created and then kept still until the action state becomes Ready or
            // Done.
            _ringView.CreateView(Context, 20, 142);
            _ringView.StopRingAnimations();
        }

        private void InitializeSnackBar(View parentView)
        {
            // In demo mode with demo buttons shown, the snackbar anchors to the demo buttons row;
            // otherwise it anchors to the action button, looked up again by its id.
            var anchor = ViewModel.DemoModeEnabled && ViewModel.ShowDemoButtons ? DemoButtonsLinearLayout : parentView.FindViewById<View>(_cvAction.Id);

            // The snackbar lives inside _mainContainer with a 10 dp margin, converted to pixels.
            _snackbar = new SnackbarView(Context, _mainContainer, (int) Conversions.DpToPx(10, Context), false, anchor);
        }

        private void HomeButtonTouch(object sender, View.TouchEventArgs e)
        {
            // Forwards every touch event so the detector can tell single taps from double taps.
            _doubleTapGestureDetector.OnTouchEvent(e.Event);
        }

        private void SetupDemoButtons()
        {
            // The demo buttons row may not exist; the margin is set only if it does and has margin
            // layout parameters.
            if (DemoButtonsLinearLayout != null)
            {
                if (DemoButtonsLinearLayout.LayoutParameters is ViewGroup.MarginLayoutParams layoutParams)
                {
                    // Add more margin to counter the transition becoming smaller and thus making the buttons closer to action button in some devices.
                    layoutParams.BottomMargin = (int)Conversions.DpToPx(80, Context);
                }
            }
        }

        private void ToggleDebugMenu()
        {
            // With debug disabled, a double tap on home does nothing.
            if (!ViewModel.IsDebugEnabled)
            {
                return;
            }

            if (Activity is ActivityFlowHostView activityFlowHostView)
            {
                // The menu items are reloaded from the view model each time the debug bar is
                // shown.
                _debugMenuAdapter.ItemsSource = ViewModel.DebugMenuItems;

                UIHelpers.ShowDebugBar(true, activityFlowHostView.DebugMenuContainer, false);
            }
        }

        #endregion INITIALIZE

        #region Subclasses

        /// <summary>
        /// Adds a left inset to the first shot cell only.
        /// </summary>
        private class ShotSliderItemDecoration : RecyclerView.ItemDecoration
        {
            private readonly Context _context;

            public ShotSliderItemDecoration(Context context)
            {
                _context = context;
            }

            public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
            {
                // The cell at adapter position 0 gets a 90 dp left inset and every other cell gets
                // 0, so the row starts shifted right while later cells sit edge to edge.
                if (parent.GetChildAdapterPosition(view) == 0)
                {
                    outRect.Left = (int) Conversions.DpToPx(90, _context);
                }
                else
                {
                    outRect.Left = 0;
                }
            }
        }

        #endregion Subclasses
    }
}
