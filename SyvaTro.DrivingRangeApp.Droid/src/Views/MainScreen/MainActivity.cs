/*
 * Hosts the main screen: a ViewPager2 of pages described by the view model, linked to a TabLayout,
 * plus a round play button and a hidden horizontal debug menu. OnCreate must give the pager its
 * adapter before the tab mediator is attached, because the mediator reads the pager and calls
 * OnConfigureTab for each tab. The debug adapter is created before InitializeBindings binds its
 * items. Touches on the tab bar go to a gesture detector that shows or hides the debug bar. A
 * language change re-attaches the mediator so the tabs are rebuilt, and the Rx subscriptions are
 * disposed with the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AndroidX.Core.View;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Widget;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Home;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;
using Resource = SyvaTro.DrivingRangeApp.Droid.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen
{
    /// <summary>
    /// Single activity hosting the tab pages, the round play button and a debug menu revealed by
    /// swiping on the tab bar. SingleTask plus the "syvatrorange" view intent filter means deep
    /// links reuse this instance rather than stacking a new one.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(
        Theme = "@style/NoTitle",
        WindowSoftInputMode = SoftInput.AdjustNothing | SoftInput.StateHidden,
        ScreenOrientation = ScreenOrientation.Locked,
        LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[]
    {
        Intent.CategoryBrowsable,
        Intent.CategoryDefault
    }, DataScheme = "syvatrorange")]
    public class MainActivity : BaseActivity<MainActivityViewModel>, TabLayoutMediator.ITabConfigurationStrategy,
                                                                    View.IOnClickListener,
                                                                    View.IOnTouchListener,
                                                                    IOnTabChange
    {
        // Throws until InitializeViewPager sets the field, so any use before that step fails with
        // a clear message instead of a null reference.
        private ViewPager2 ViewPager
        {
            get
            {
                if (_viewPager == null)
                    throw new InvalidOperationException(nameof(ViewPager2) + " not initialized");

                return _viewPager;
            }
        }

        private ViewPager2? _viewPager;

        private TabLayout TabLayout
        {
            get
            {
                if (_tabLayout == null)
                    throw new InvalidOperationException(nameof(TabLayout) + " not initialized");

                return _tabLayout;
            }
        }

        private TabLayout? _tabLayout;

        private View? _playView;

        private LinearLayout? _debugMenuContainer;

        private ImageButton? _debugMenuCloseButton;

        private DebugMenuAdapter? _debugMenuAdapter;

        private GestureDetectorCompat? _debugMenuGestureDetector;

        private TabLayoutMediator TabLayoutMediator
        {
            get
            {
                if (_tabLayoutMediator == null)
                    throw new InvalidOperationException(nameof(TabLayoutMediator) + " not initialized");

                return _tabLayoutMediator;
            }
        }

        // Holds the banner and language subscriptions from ObserveChanges and is disposed in
        // OnDestroy.
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        private TabLayoutMediator? _tabLayoutMediator;

        protected override void OnCreate(Bundle? bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_main);

            InitializeViewPager();

            SetupTabLayout();

            SetupDebugMenu();

            ObserveChanges();

            InitializeBindings();
        }

        protected override void OnResume()
        {
            // Reset on every resume rather than once in OnCreate, so the flag is restored each
            // time this activity comes back to the front.
            ProgressHudService.ShowsImmersive = false;
            base.OnResume();
        }

        protected override void OnDestroy()
        {
            // Clears the listeners before the subscriptions are disposed, so the views no longer
            // hold this activity as their listener.
            _playView?.SetOnClickListener(null);
            _tabLayout?.SetOnTouchListener(null);
            _debugMenuCloseButton?.SetOnClickListener(null);

            _compositeDisposable.Dispose();

            base.OnDestroy();
        }

        public void OnConfigureTab(TabLayout.Tab? tab, int position)
        {
            // The mediator calls this once per page position when it attaches, so TabInfo needs an
            // entry for every page in FragmentInfo or the indexer throws.
            TabInfo tabInfo = ViewModel.TabInfo[position];

            tab.SetText(tabInfo.Title);

            // A resource id of 0 is skipped, which leaves the tab with its text only.
            if (this.GetDrawableIdByFileName(tabInfo.Icon, Resources) is int resId and not 0)
            {
                tab.SetIcon(resId);
            }
        }

        public void OnClick(View? v)
        {
            // The two checks are independent. The play button jumps with animation to page index
            // 2, the same page shown at startup.
            if (v == _playView)
                ViewPager.SetCurrentItem(2, true);

            if (v == _debugMenuCloseButton)
                UIHelpers.ShowDebugBar(value: false, _debugMenuContainer, animated: true);
        }

        public bool OnTouch(View? v, MotionEvent? e)
        {
            // Every tab-bar touch reaches the debug gesture detector first. The activity's
            // OnTouchEvent result is then returned, and a true result consumes the event before
            // the TabLayout handles it.
            _debugMenuGestureDetector?.OnTouchEvent(e);
            return OnTouchEvent(e);
        }

        private void InitializeViewPager()
        {
            _viewPager = FindViewById<ViewPager2>(Resource.Id.vPager);
            // Swiping is disabled, so pages change only through the tabs, the play button and
            // SwitchTab.
            ViewPager.UserInputEnabled = false;
            ViewPager.Orientation = ViewPager2.OrientationHorizontal;
            // Keeps up to five pages on each side of the current one alive instead of recreating
            // them.
            ViewPager.OffscreenPageLimit = 5;
            ViewPager.Adapter = new MainViewPagerAdapter(this, ViewModel.FragmentInfo);
            // Opens on the third page without animation.
            ViewPager.SetCurrentItem(2, false);
        }

        private void SetupTabLayout()
        {
            _tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);
            _tabLayout.SetTestIdentifier("TabBar");

            _playView = FindViewById<View>(Resource.Id.vPlay);

            // Attaching throws if the pager has no adapter yet, which is why InitializeViewPager
            // runs first.
            _tabLayoutMediator = new TabLayoutMediator(TabLayout, ViewPager, this);
            _tabLayoutMediator.Attach();

            // Clips the play view to a circle for its round shape.
            _playView?.AddOutlineProvider(new CircleOutlineProvider());
            _playView?.SetOnClickListener(this);
            _tabLayout?.SetOnTouchListener(this);
        }

        private void SetupDebugMenu()
        {
            _debugMenuContainer = FindViewById<LinearLayout>(Resource.Id.lLDebugMenuArea);
            _debugMenuCloseButton = FindViewById<ImageButton>(Resource.Id.ibDebugMenuCloseButton);
            var debugRecyclerView = FindViewById<MvxRecyclerView>(Resource.Id.debugRecyclerView);

            // Without the recycler view, the method returns before the adapter, gesture detector
            // and close-button listener are set up, so the debug menu cannot be opened.
            if (debugRecyclerView is null)
                return;

            debugRecyclerView.ItemTemplateId = Resource.Layout.item_debug_menu;

            var bindingContext = BindingContext as IMvxAndroidBindingContext;
            _debugMenuAdapter = new DebugMenuAdapter(bindingContext);
            debugRecyclerView.Adapter = _debugMenuAdapter;

            // A span count of 1 with horizontal orientation lays the debug items out in a single
            // scrolling row.
            var debugLayoutManager = new MvxGuardedGridLayoutManager(
                this,
                1)
            {
                Orientation = LinearLayoutManager.Horizontal,
                ReverseLayout = false,
            };
            debugRecyclerView.SetLayoutManager(debugLayoutManager);

            var dividerItemDecoration = new DividerItemDecoration(
                debugRecyclerView.Context,
                debugLayoutManager.Orientation);
            debugRecyclerView.AddItemDecoration(dividerItemDecoration);

            // Gesture detection
            _debugMenuGestureDetector = new GestureDetectorCompat(this, new DebugMenuGestureDetector(canSwipeLeft =>
            {
                // A true flag shows the debug bar and false hides it. This path does not animate,
                // unlike the close button.
                UIHelpers.ShowDebugBar(canSwipeLeft,
                                       _debugMenuContainer,
                                       animated: false);
            }));

            _debugMenuCloseButton?.SetOnClickListener(this);
        }

        private void ObserveChanges()
        {
            // Banner requests may arrive on any thread, so they are moved to the main thread
            // before the UI is touched.
            var bannerObserverDisposable = ViewModel.BannerRequest
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .Subscribe(bannerInfo =>
                {
                    ShowBanner(bannerInfo.Text, bannerInfo.Duration);
                });

            var languageChangedSubscriptionDisposable = ViewModel.LanguageChanged
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .Subscribe(_ =>
                {
                    // Attaching a mediator that is already attached throws, so it is detached
                    // first. Re-attaching runs OnConfigureTab again, and the titles pick up the
                    // new language.
                    if (TabLayoutMediator.IsAttached)
                        TabLayoutMediator.Detach();

                    TabLayoutMediator.Attach();
                });

            _compositeDisposable.Add(bannerObserverDisposable);
            _compositeDisposable.Add(languageChangedSubscriptionDisposable);
        }

        private void InitializeBindings()
        {
            // The binding set is applied when the using scope disposes it at the end of the
            // method.
            using var bindingSet = this.CreateBindingSet<MainActivity, MainActivityViewModel>();
            
            bindingSet.Bind(_debugMenuAdapter)
                        .For(v => v.ItemsSource)
                        .To(vm => vm.DebugMenuItems);
        }

        public void SwitchTab(Type viewModelType)
        {
            // Called through IOnTabChange, possibly off the UI thread, so the page change is
            // posted to it. The page index comes from the view model's mapping of view-model type
            // to page.
            RunOnUiThread(() =>
            {
                ViewPager.SetCurrentItem(ViewModel.GetFragmentIndex(viewModelType), true);
            });
        }
    }
}
