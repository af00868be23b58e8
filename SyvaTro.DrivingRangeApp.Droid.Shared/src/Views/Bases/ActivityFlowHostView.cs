/*
 * Hosts the activity-flow screens in one single-top, locked-orientation activity whose layout also
 * holds a debug menu: a horizontal recycler in a container that starts off-screen and is hidden
 * again by its close button. OnCreate inflates the layout, wires the debug menu, then creates the
 * AndroidBug5497 helper on the content frame, which EnableResize reads and writes. Back presses go
 * first to nested fragments, then finish the activity once the back stack is empty. Teardown stops
 * ActivityForegroundService if its flag says it runs, clears user interactions and the HUD, and
 * Dispose unhooks and releases the debug views once.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    using MvvmCross.Commands;
    using MvvmCross.Platforms.Android.Presenters.Attributes;

    using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    using AndroidX.RecyclerView.Widget;

    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.PM;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Widget;

    using AndroidHUD;

    using DividerItemDecoration = AndroidX.RecyclerView.Widget.DividerItemDecoration;

    using MvvmCross.DroidX.RecyclerView;
    using System;

    using Microsoft.Extensions.Logging;

    using MvvmCross;

    [Register("syvatro.drivingrangeapp.droid.ActivityFlowHostView")]
    [MvxActivityPresentation]
    [Activity(
        WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize,
        LaunchMode = LaunchMode.SingleTop,
        Theme = "@style/GamesHost_Dialog",
        Icon = "@mipmap/ic_launcher",
        RoundIcon = "@mipmap/ic_round_launcher",
        ScreenOrientation = ScreenOrientation.Locked)]
    public class ActivityFlowHostView : BaseActivity<ActivityFlowHostViewModel>
    {
        /// <summary>
        /// Recycler that lists debug menu items through DebugMenuAdapter; created in InitializeUi
        /// and disposed in Dispose.
        /// </summary>
        private MvxRecyclerView _debugMenuRecyclerView;
        private ImageButton _debugMenuCloseButton;
        /// <summary>
        /// Created at the end of OnCreate, so EnableResize must not be used before OnCreate has
        /// run.
        /// </summary>
        private AndroidBug5497 _resizeHelper;
        /// <summary>
        /// Makes Dispose run its cleanup at most once, even if called again.
        /// </summary>
        private bool _isDisposed;
        public LinearLayout DebugMenuContainer { get; private set; }
        public DebugMenuAdapter DebugMenuAdapter { get; private set; }

        public bool EnableResize
        {
            get => _resizeHelper.Enabled;
            set => _resizeHelper.Enabled = value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {
                // A failed inflation is logged rather than rethrown, and InitializeUi still runs
                // afterwards.
                SetContentView(Resource.Layout.ActivityFlowHostView);
            }
            catch (Exception ex)
            {
                var logger = Mvx.IoCProvider.Resolve<ILogger<ActivityFlowHostView>>();
                logger?.LogError(ex, "Error inflating ActivityFlowHostView.");
            }

            this.InitializeUi();
            _resizeHelper = new AndroidBug5497(FindViewById<FrameLayout>(Android.Resource.Id.Content));
        }

        private void InitializeUi()
        {
            this.DebugMenuContainer = this.FindViewById<LinearLayout>(Resource.Id.debugMenuContainerHostView);
            // Posted so it runs after layout, when Width is measured; moving by minus its own
            // width puts the container just past the left edge, e.g. a 300 px wide menu ends at x
            // = -300.
            this.DebugMenuContainer.Post(() => this.DebugMenuContainer.SetX(-this.DebugMenuContainer.Width));
            this._debugMenuRecyclerView = this.FindViewById<MvxRecyclerView>(Resource.Id.debugMenuHostView);
            this._debugMenuRecyclerView.ItemTemplateId = Resource.Layout.DebugMenuViewHolder;
            // The adapter shares this activity's binding context, so item templates bind the same
            // way as the rest of the view.
            this.DebugMenuAdapter = new DebugMenuAdapter(this.BindingContext as MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext);
            this._debugMenuRecyclerView.Adapter = this.DebugMenuAdapter;

            // A grid with span count 1 laid out horizontally gives a single row that scrolls
            // sideways.
            var debugLayoutManager = new MvxGuardedGridLayoutManager(this, 1) { Orientation = LinearLayoutManager.Horizontal, ReverseLayout = false };
            this._debugMenuRecyclerView.SetLayoutManager(debugLayoutManager);

            var dividerItemDecoration = new DividerItemDecoration(this._debugMenuRecyclerView.Context, debugLayoutManager.Orientation);
            this._debugMenuRecyclerView.AddItemDecoration(dividerItemDecoration);

            this._debugMenuCloseButton = this.FindViewById<ImageButton>(Resource.Id.debugMenuCloseButton);
            this._debugMenuCloseButton.Click += this.OnDebugMenuCloseClick;
        }

        private void OnDebugMenuCloseClick(object sender, EventArgs e)
            => UIHelpers.ShowDebugBar(false, this.DebugMenuContainer, true);

        public override void OnBackPressed()
        {
            // Nested fragments get the press first; if any of them handles it, nothing else
            // happens.
            if (this.SupportFragmentManager.RunOnBackPressedRecursively(false))
            {
                return;
            }

            // We want to close the Host View if the top viewcontroller does not consume the event.
            if (this.SupportFragmentManager != null && this.SupportFragmentManager.BackStackEntryCount <= 0)
            {
                this.Finish();
                return;
            }

            // Back stack still has entries, so the base implementation pops one.
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            // This closes the foreground service if the hostview is destroyed before user is finished with ActivityFlow
            if (ActivityForegroundService.IsRunning)
            {
                // The flag is cleared before stopping, so the service is treated as stopped right
                // away.
                ActivityForegroundService.IsRunning = false;
                var intent = new Intent(this, typeof(ActivityForegroundService));
                this.StopService(intent);
            }

            // Done before base.OnDestroy so pending dialogs and the HUD do not outlive the host
            // activity.
            Mvx.IoCProvider.Resolve<IUserInteraction>()?.ClearAll();
            AndHUD.Shared.Dismiss(null);
            base.OnDestroy();
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Unhooks the handler before the button is disposed so the button no longer refers
                // back to this activity.
                if (this._debugMenuCloseButton != null)
                {
                    this._debugMenuCloseButton.Click -= this.OnDebugMenuCloseClick;
                }

                // Resize Dispose
                if (_resizeHelper != null)
                {
                    _resizeHelper.Dispose();
                }

                this._debugMenuRecyclerView?.Dispose();
                this._debugMenuCloseButton?.Dispose();
            }

            // Set even when disposing is false, so a later call with true is also skipped.
            _isDisposed = true;

            base.Dispose(disposing);
        }
    }
}
