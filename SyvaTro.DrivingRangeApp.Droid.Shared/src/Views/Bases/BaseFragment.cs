/*
 * Base MvvmCross fragment that adds shared screen behaviour on top of the view model: device-class
 * flags, keyboard open and close detection, optional immersive mode, and guarded relays for the
 * view model's language and demo-mode events. It also manages a floating overlay of demo buttons
 * (exit demo and hit shot) and inserts it into the root layout. The lifecycle sets the order of
 * work. OnCreate subscribes to view-model events, OnCreateView inflates the buttons detached, and
 * OnViewCreated sets margins and hooks layout events. OnResume attaches, shows and wires the
 * buttons, and OnPause unwires and hides them. OnDestroy or Dispose unsubscribes and disposes the
 * buttons and the view model.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using Java.Lang;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using EventArgs = System.EventArgs;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    /// <summary>
    /// TViewModel is constrained to BaseViewModel because the demo-mode flags, ExitDemoCommand, the
    /// language and demo events and Dispose all come from it.
    /// </summary>
    public abstract class BaseFragment<TViewModel> : MvxFragment<TViewModel>, IOnBackButtonPressed where TViewModel : BaseViewModel
    {
        private readonly bool _isTalkative = true;
        private bool _isInitialized;
        /// <summary>
        /// Stays null until SetShowDemoButtons is called. After that call, the value takes priority
        /// over the view model's setting.
        /// </summary>
        private bool? _showDemoButtons;

        protected Google.Android.Material.FloatingActionButton.FloatingActionButton DemoExitButton { get; private set; }
        protected Google.Android.Material.FloatingActionButton.FloatingActionButton DemoHitBallButton { get; private set; }
        protected Android.Widget.LinearLayout DemoButtonsLinearLayout { get; private set; }
        /// <summary>
        /// With no explicit override this reads the view model, so ViewModel must be non-null
        /// whenever the property is used.
        /// </summary>
        protected virtual bool ShowDemoButtons => _showDemoButtons ?? ViewModel.ShowDemoButtons;
        protected bool isStarted;
        /// <summary>
        /// Computed in OnCreateView, so both flags read false before the view has been created.
        /// </summary>
        protected bool IsTabletPortraitOrPhone { get; private set; }
        protected bool IsPhone { get; private set; }
        protected virtual bool EnableImmersiveMode => true;

        /// <summary>
        /// Pixel margins for the demo-button overlay, reset to 10dp each in OnViewCreated.
        /// </summary>
        protected int debugLeftMargin = 0;
        protected int debugBottomMargin = 0;

        protected BaseFragment() { }

        protected BaseFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetShowDemoButtons(bool show)
        {
            _showDemoButtons = show;
        }

        /// <summary>
        /// The margin is read only when AddDemoButtons builds layout params. A call before
        /// OnViewCreated is overwritten by the 10dp default, and a call after the buttons are
        /// attached does not move them.
        /// </summary>
        public void SetDemoButtonsBottomMargin(int bottomMarginDp)
        {
            debugBottomMargin = (int)Conversions.DpToPx(bottomMarginDp, View);
        }
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            PrintInstanceInfo();

            debugLeftMargin = (int)Conversions.DpToPx(10, view);
            debugBottomMargin = (int)Conversions.DpToPx(10, view);
            
            if (view?.ViewTreeObserver != null)
            {
                // Paired with the unsubscribe in OnDestroyView, so the handler does not outlive
                // the view.
                view.ViewTreeObserver.GlobalLayout += OnGlobalLayout;
            }
        }

        /// <summary>
        /// Detects the soft keyboard by comparing the root height with the bottom of the visible
        /// frame. Example: root 2000px, visible bottom 1200px gives 800px, which is above 300px
        /// (15%), so OnKeyboardOpened(800) fires. A bottom of 1950px gives 50px, so
        /// OnKeyboardClosed(50) fires. This runs on every global layout pass, so the hooks can fire
        /// repeatedly with the same state.
        /// </summary>
        private void OnGlobalLayout(object sender, EventArgs e)
        {
            // The layout callback can arrive while the view is being torn down.
            if (View?.RootView == null) return;
            
            try
            {
                using var rectangle = new Rect();
                View.GetWindowVisibleDisplayFrame(rectangle);
                
                var screenHeight = View.RootView.Height;
                var keypadHeight = screenHeight - rectangle.Bottom;

                if (keypadHeight > screenHeight * 0.15)
                {
                    OnKeyboardOpened(keypadHeight);
                }
                else
                {
                    OnKeyboardClosed(keypadHeight);
                }
            }
            catch
            {
                // Ignore
            }
        }

        /// <summary>
        /// Receives the leftover height below the visible frame, which need not be zero; the
        /// default does nothing.
        /// </summary>
        protected virtual void OnKeyboardClosed(int keyboardHeight) { }

        protected virtual void OnKeyboardOpened(int keyboardHeight) { }

        /// <summary>
        /// Does nothing when immersive mode is turned off or there is no activity window. Otherwise
        /// it marks ProgressHudService as immersive and applies the default immersive flags to the
        /// decor view.
        /// </summary>
        protected virtual void HideSystemUI()
        {
            var activity = Activity;
            if (EnableImmersiveMode && !activity.IsNull() && activity.Window != null)
            {
                ProgressHudService.ShowsImmersive = true;

                activity.Window.DecorView.SystemUiVisibility = ViewExtensions.DefaultImmersiveVisibilityFlags;
                activity.Immersive = true;
            }
        }

        public override void OnDestroyView()
        {
            // Unhooks while View still exists; after base.OnDestroyView the observer could no
            // longer be reached.
            if (View?.ViewTreeObserver != null)
            {
                View.ViewTreeObserver.GlobalLayout -= OnGlobalLayout;
            }
            PrintInstanceInfo();
            base.OnDestroyView();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            PrintInstanceInfo();

            // If the view model is not yet set here, no handlers are attached; OnDestroy and
            // Dispose remove them when it exists.
            if (ViewModel != null)
            {
                ViewModel.LanguageWillChange += LanguageWillChange;
                ViewModel.DemoModeActivationChange += DemoModeActivationChange;
            }
        }

        /// <summary>
        /// Inflated with attachToRoot false, so the overlay stays detached until AddDemoButtons
        /// places it. The test identifiers let UI tests find the two buttons.
        /// </summary>
        private void SetupDemoButtons(LayoutInflater inflater, ViewGroup container)
        {
            DemoButtonsLinearLayout = inflater.Inflate(Resource.Layout.demo_buttons, container, false) as LinearLayout;

            DemoExitButton = DemoButtonsLinearLayout.FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.exitDemoButton);
            DemoExitButton.SetTestIdentifier("DemoExitButton");
            DemoExitButton.Background = new ColorDrawable(Colors.DemoButtonBackground.ToAndroidColor());

            DemoHitBallButton = DemoButtonsLinearLayout.FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.hitShotButton);
            DemoHitBallButton.SetTestIdentifier("DemoHitShotButton");
            DemoHitBallButton.Background = new ColorDrawable(Colors.DemoModeShotButtonColor.ToAndroidColor());
        }

        /// <summary>
        /// Placement depends on the root layout type: FrameLayout uses bottom gravity,
        /// ConstraintLayout uses constraints, and RelativeLayout uses align rules. Any other root
        /// type gets no overlay.
        /// </summary>
        private void AddDemoButtons(View rootView)
        {
            if (!ShowDemoButtons) return;

            if (rootView is FrameLayout frame)
            {
                DemoButtonsLinearLayout.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.WrapContent, GravityFlags.Bottom)
                {
                    LeftMargin = debugLeftMargin,
                    BottomMargin = debugBottomMargin
                };
                // Padding values are raw pixels, not dp.
                DemoButtonsLinearLayout.SetPadding(25, 0, 25, 45);

                // In a tab fragment the overlay is inserted at the tab container's index, which
                // pushes the container up one position so the container draws over the overlay.
                // Otherwise the overlay is appended as the frame's last child and draws above
                // everything.
                if (this is BaseTabFragment<TViewModel> baseTab && baseTab.FragmentContainerId > -1)
                {
                    var tabFragment = frame.FindViewById(baseTab.FragmentContainerId);
                    if (tabFragment != null && tabFragment.Parent is ViewGroup group)
                    {
                        var tabFragmentPosition = group.IndexOfChild(tabFragment);
                        if (tabFragmentPosition > -1)
                        {
                            group.AddView(DemoButtonsLinearLayout, tabFragmentPosition);
                            return;
                        }
                    }
                }
                frame.AddView(DemoButtonsLinearLayout);
            }
            else if (rootView is ConstraintLayout constraintLayout)
            {
                // This branch alone re-inflates the overlay when it is missing, for example after
                // OnDestroy has disposed it.
                if(DemoButtonsLinearLayout == null)
                {
                    SetupDemoButtons(LayoutInflater, constraintLayout);
                }

                // A view that already has a parent cannot be added again, so an already attached
                // overlay is left alone.
                if (DemoButtonsLinearLayout.Parent == null)
                {
                    try
                    {
                        // The 0x0 params are placeholders; the real wrap_content size comes from
                        // the constraint set below.
                        DemoButtonsLinearLayout.LayoutParameters = new ConstraintLayout.LayoutParams(0, 0);
                        DemoButtonsLinearLayout.SetPadding(25, 0, 25, 45);
                        constraintLayout.AddView(DemoButtonsLinearLayout);

                        // Cloned after AddView so the set includes the new child, and ApplyTo
                        // writes the constraints back by view id.
                        var constraintSet = new ConstraintSet();
                        constraintSet.Clone(constraintLayout);

                        constraintSet.ConstrainWidth(DemoButtonsLinearLayout.Id, ConstraintSet.WrapContent);
                        constraintSet.ConstrainHeight(DemoButtonsLinearLayout.Id, ConstraintSet.WrapContent);

                        // The buttons are pinned to the parent's left and bottom edges.
                        constraintSet.Connect(DemoButtonsLinearLayout.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left, debugLeftMargin);
                        constraintSet.Connect(DemoButtonsLinearLayout.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom, debugBottomMargin);

                        constraintSet.ApplyTo(constraintLayout);
                    }
                    catch (System.Exception ex)
                    {

                    }
                }
            }
            else if (rootView is RelativeLayout relativeLayout)
            {
                // Pins the overlay to the parent's bottom-left corner, offset by the debug
                // margins.
                var relLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent)
                {
                    LeftMargin = debugLeftMargin,
                    BottomMargin = debugBottomMargin
                };
                relLayoutParams.AddRule(LayoutRules.AlignParentLeft);
                relLayoutParams.AddRule(LayoutRules.AlignParentBottom);

                DemoButtonsLinearLayout.LayoutParameters = relLayoutParams;
                DemoButtonsLinearLayout.SetPadding(25, 0, 25, 45);
                relativeLayout.AddView(DemoButtonsLinearLayout);
            }
        }

        /// <summary>
        /// Relays the view-model event to OnLanguageDidChange. A failing override is logged and not
        /// rethrown, so the error does not propagate into the view model's event raise.
        /// </summary>
        private void LanguageWillChange(object sender, EventArgs args)
        {
            try
            {
                OnLanguageDidChange();
            }
            catch (System.Exception e)
            {
                var logger = Mvx.IoCProvider.Resolve<ILogger<BaseFragment<TViewModel>>>();
                logger.LogError(e, "Exception in LanguageDidChange");
            }
        }

        private void DemoModeActivationChange(object sender, bool enabled)
        {
            try
            {
                OnDemoModeActivationChange(enabled);
            }
            catch (System.Exception e)
            {
                var logger = Mvx.IoCProvider.Resolve<ILogger<BaseFragment<TViewModel>>>();
                logger.LogError(e, "Exception in DemoModeActivationChange");
            }
        }

        /// <summary>
        /// Phone: both flags true. Tablet in portrait: IsTabletPortraitOrPhone true and IsPhone
        /// false. Tablet in landscape: both false. The flags are recomputed each time the view is
        /// created.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var isTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
            IsTabletPortraitOrPhone = (!isTablet) || (isTablet && Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait);
            IsPhone = !isTablet;

            PrintInstanceInfo();

            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated against the container after the base view exists; it is attached to the
            // layout later.
            SetupDemoButtons(inflater, container);
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            PrintInstanceInfo();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The flag is never reset, so OnResumeInitially runs once per fragment instance even
            // across view recreation.
            if(!_isInitialized)
            {
                _isInitialized = true;
                OnResumeInitially();
            }

            if (ShowDemoButtons && !DemoButtonsLinearLayout.IsNull())
            {
                // Attaches the overlay lazily, only when demo mode is on and it is not yet in a
                // layout.
                if (ViewModel.DemoModeEnabled && DemoButtonsLinearLayout.Parent == null)
                {
                    AddDemoButtons(View);
                }

                if (!DemoExitButton.IsNull())
                {
                    // Removing before adding keeps exactly one ExitDemoMode handler, however many
                    // times resume runs.
                    DemoExitButton.Click -= ExitDemoMode;
                    DemoExitButton.Click += ExitDemoMode;
                    DemoExitButtonVisibility();
                }
                DemoButtonsLinearLayout.Visibility = ViewStates.Visible;
            }

            PrintInstanceInfo();
        }

        /// <summary>
        /// Sales demo: hidden. Any other demo: shown. Demo mode off: hidden.
        /// </summary>
        private void DemoExitButtonVisibility()
        {
            if (ViewModel.DemoModeEnabled && ViewModel.IsSalesDemo)
            {
                DemoExitButton.Visibility = ViewStates.Gone;
            }
            else if (ViewModel.DemoModeEnabled)
            {
                DemoExitButton.Visibility = ViewStates.Visible;
            }
            else
            {
                DemoExitButton.Visibility = ViewStates.Gone;
            }
        }

        private void ExitDemoMode(object sender, EventArgs e)
        {
            ViewModel.ExitDemoCommand.Execute();
        }

        /// <summary>
        /// This only gets called once, for example when you want to intialize a view to start a timer.
        /// </summary>
        public virtual void OnResumeInitially() { }

        public override void OnPause()
        {
            // Unwires the click and hides the overlay before base.OnPause; OnResume restores both.
            if (!DemoExitButton.IsNull())
            {
                DemoExitButton.Click -= ExitDemoMode;
            }

            if (!DemoButtonsLinearLayout.IsNull())
            {
                DemoButtonsLinearLayout.Visibility = ViewStates.Gone;
            }

            base.OnPause();
            PrintInstanceInfo();
        }

        public override void OnStop()
        {
            base.OnStop();
            PrintInstanceInfo();
        }

        public override void OnDestroy()
        {
            PrintInstanceInfo();

            // Unsubscribes before disposing the view model, so no event reaches a fragment that is
            // being destroyed.
            if(ViewModel != null)
            {
                ViewModel.LanguageWillChange -= LanguageWillChange;
                ViewModel.DemoModeActivationChange -= DemoModeActivationChange;
            }

            if (!DemoButtonsLinearLayout.IsNull())
            {
                DemoButtonsLinearLayout.Dispose();
                DemoButtonsLinearLayout = null;
            }
            
            ViewModel?.Dispose();
            // Clearing ViewModel here makes a later Dispose(true) skip its own view-model cleanup.
            ViewModel = default(TViewModel);

            base.OnDestroy();
        }
        
        /// <summary>
        /// Forwards every assignment to OnUserVisibleHintChange after the base stores it, even when
        /// the value does not change.
        /// </summary>
        public override bool UserVisibleHint
        {
            get => base.UserVisibleHint;
            set
            {
                PrintInstanceInfo();

                base.UserVisibleHint = value;
                OnUserVisibleHintChange(value);
            }
        }

        private void PrintInstanceInfo([CallerMemberName]string callerMember = null)
        {
            if (!_isTalkative)
            {
                return;
            }
        }

        public virtual void OnUserVisibleHintChange(bool visible)
        {
        }

        /// <summary>
        /// Returns false by default; subclasses override it to handle the back press themselves.
        /// </summary>
        public virtual bool OnBackButtonPressed() => false;

        protected virtual void OnLanguageDidChange()
        {
            
        }

        /// <summary>
        /// Returns early when demo buttons are disabled for this screen or there is no inflater. It
        /// rebuilds the overlay if it has been disposed. It then attaches the overlay when demo
        /// mode is on and detaches it from its parent when demo mode is off. Finally it sets the
        /// exit-button and overlay visibility from the flag.
        /// </summary>
        protected virtual void OnDemoModeActivationChange(bool enabled)
        {
            if (!ShowDemoButtons)
            {
                return;
            }

            if(LayoutInflater == null)
            {
                return;
            }

            if(DemoButtonsLinearLayout.IsNull())
            {
                DemoButtonsLinearLayout?.Dispose();
                SetupDemoButtons(LayoutInflater, View as ViewGroup);
            }

            if(DemoButtonsLinearLayout.IsNull())
            {
                return;
            }

            if (enabled && DemoButtonsLinearLayout.Parent == null)
            {
                AddDemoButtons(View);
            }
            else if (!enabled && DemoButtonsLinearLayout.Parent != null)
            {
                if(DemoButtonsLinearLayout.Parent is ViewGroup viewGroup)
                {
                    viewGroup.RemoveView(DemoButtonsLinearLayout);
                }
            }

            DemoExitButtonVisibility();
            DemoButtonsLinearLayout.Visibility = enabled ? ViewStates.Visible : ViewStates.Gone;
        }

        private bool _disposed;

        /// <summary>
        /// The _disposed guard makes repeat calls do nothing. Managed cleanup runs only when
        /// disposing is true, while base.Dispose runs on the first call either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(_disposed)
            {
                return;
            }

            if(disposing)
            {
                if (ViewModel != null)
                {
                    ViewModel.LanguageWillChange -= LanguageWillChange;
                    ViewModel.DemoModeActivationChange -= DemoModeActivationChange;
                    ViewModel.Dispose();
                    ViewModel = default(TViewModel);
                }

                if (!DemoButtonsLinearLayout.IsNull())
                {
                    DemoButtonsLinearLayout.Dispose();
                    DemoButtonsLinearLayout = null;
                }
            }

            _disposed = true;
            base.Dispose(disposing);
        }


        #region // KEYBOARD HANDLERS

        /// <summary>
        /// Has an event-handler signature so it can be attached directly to a Click; it does
        /// nothing once the fragment has no context.
        /// </summary>
        protected void HideKeyBoardClick(object sender, EventArgs e)
        {
            if (Context == null) 
                return;

            Context.HideKeyboard(View);
        }

        #endregion
    }

}
