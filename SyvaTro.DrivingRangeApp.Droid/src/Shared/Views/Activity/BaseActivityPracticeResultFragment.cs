/*
 * Builds a practice-report screen from a Skia render view, a bottom bar, a drawer of report cards
 * and a horizontal carousel of selected clubs, all bound to the view model through MvvmCross.
 * OnCreateView fills the view fields first, then builds the carousel, then binds, because the
 * bindings read those fields. Bottom bar events write into the view model's
 * PracticeReportBottomBarModel, and changes to its IsNormalized or SelectedDistanceType come back
 * through a weak subscription that lets the drawer redraw. Carousel snaps report a newly settled
 * club to SelectShotGroupCommand, while the bound SelectedClubIndex and HasSelectedClub scroll the
 * carousel back to the view model's choice.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Motion.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using SyvaTro.AppCore.Platforms.Android.SkiaRenderViews;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using System.ComponentModel;
using SyvaTro.DrivingRangeApp.Models.Activity;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    public abstract class BaseActivityPracticeResultFragment<T> : BaseFragment<T> where T : BaseActivityPracticeResultViewModel
    {
        /// <summary>
        /// Set only when a view model exists and the bottom bar is shown; OnDestroyView disposes
        /// it.
        /// </summary>
        private IDisposable _practiceReportBottomBarPropertyChangedSubscription;
        /// <summary>
        /// Value in dp; InitializeUI turns it into pixels for the render view's bottom margin, and
        /// AdjustDrawerMinHeight passes it to the drawer host.
        /// </summary>
        virtual protected int DrawerMinHeight { get; } = 120;
        virtual protected bool IsBottomBarVisible => true;
        virtual protected int SelectedClubsTemplateId => Resource.Layout.view_practice_report_selected_club;
        /// <summary>
        /// Filled by binding from the view model's SelectedIndex and read only when HasSelectedClub
        /// becomes true; it is bound first in InitializeBindings.
        /// </summary>
        public int SelectedClubIndex { get; set; } = 0;

        private LinearLayoutManager _layoutManager;
        private CarouselSnapHelper _carouselSnapHelper;
        private bool _hasSelectedClub = false;

        /// <summary>
        /// Setting true scrolls the carousel to SelectedClubIndex, while setting false only stores
        /// the value; _layoutManager must already exist, which InitializeSelectedClubsList ensures
        /// before bindings run.
        /// </summary>
        public bool HasSelectedClub
        {
            get => _hasSelectedClub;
            set
            {
                _hasSelectedClub = value;
                if (_hasSelectedClub)
                {
                    _layoutManager.ScrollToPosition(SelectedClubIndex);
                    // Telling the snap helper the new position keeps FindSnapView from treating
                    // this programmatic scroll as a user pick and running SelectShotGroupCommand
                    // again.
                    _carouselSnapHelper?.SetSelectedPosition(SelectedClubIndex);
                }
            }
        }

        private DrawerRecyclerView _rvDrawerHost;
        protected ImageView _activityPracticeResultsBackButton;
        private DrawerHostView _drawerHost;
        private PracticeReportBottomBar _bottomBar;
        private TextView _siteName;
        private TextView _date;
        protected TextView _clubs;
        protected ImageView _clubsImage;
        private TextView _shots;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate lets binding attributes in the layout use this fragment's binding
            // context.
            var view = this.BindingInflate(Resource.Layout.fragment_practice_report, container, false);

            // Order matters: InitializeBindings reads the fields and RenderView set by these
            // calls, and HasSelectedClub needs _layoutManager.
            InitializeUI(view);
            InitializeSelectedClubsList(view);
            AdjustDrawerMinHeight(view);
            InitializeBindings();

            // Without a visible bottom bar its controls cannot change the model, so no
            // subscription is made.
            if (ViewModel != null && IsBottomBarVisible)
            {
                _practiceReportBottomBarPropertyChangedSubscription = ViewModel
                    .PracticeReportBottomBarModel
                    .WeakSubscribe(ReportBottomBarModelPropertyChanged);
            }

            return view;
        }

        private void AdjustDrawerMinHeight(View view)
        {
            // If the layout has no drawerHost, nothing is adjusted.
            view.FindViewById<DrawerHostView>(Resource.Id.drawerHost)?.AdjustOverviewDrawerMinHeight(DrawerMinHeight);
        }

        private void ReportBottomBarModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two settings change the drawer's drawing; text properties such as
            // CarryText are ignored here.
            if (e.PropertyName == nameof(PracticeReportBottomBarModel.IsNormalized) ||
                e.PropertyName == nameof(PracticeReportBottomBarModel.SelectedDistanceType))
            {
                _drawerHost?.AllowRedrawGapping();
            }
        }

        protected void InitializeBindings()
        {
            // Disposing the binding set at the end of the using block applies all bindings
            // declared inside it.
            using (var bindingSet = this.CreateBindingSet<BaseActivityPracticeResultFragment<T>, ActivityPracticeResultViewModel>())
            {
                bindingSet.Bind(RenderView).For(v => v.DataContext).To(vm => vm.RenderViewModel);

                bindingSet.Bind(_activityPracticeResultsBackButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);

                bindingSet.Bind(_bottomBar.CarryTextView).To(vm => vm.PracticeReportBottomBarModel.CarryText);
                bindingSet.Bind(_bottomBar.TotalTextView).To(vm => vm.PracticeReportBottomBarModel.TotalText);
                bindingSet.Bind(_bottomBar.ConvertTitle).To(vm => vm.PracticeReportBottomBarModel.ConvertText);
                bindingSet.Bind(_bottomBar.ConvertTitle).For(v => v.BindVisible()).To(vm => vm.PracticeReportBottomBarModel.IsBallConversionVisible);

                bindingSet.Bind(_bottomBar.ConvertSwitch).For(v => v.BindVisible()).To(vm => vm.PracticeReportBottomBarModel.IsBallConversionVisible);
                bindingSet.Bind(_bottomBar.ConvertSwitch).For(v => v.BindChecked()).To(vm => vm.PracticeReportBottomBarModel.IsNormalized);

                bindingSet.Bind(_siteName).To(vm => vm.SiteName);
                bindingSet.Bind(_date).To(vm => vm.ActivityDate);
                bindingSet.Bind(_clubs).To(vm => vm.UsedClubCount);
                bindingSet.Bind(_shots).To(vm => vm.ShotCount);

                // HasSelectedGroup switches between the club carousel and the card drawer: the
                // drawer is hidden through InvertBoolConverter exactly when the carousel is shown.
                bindingSet.Bind(this).For(v => v.SelectedClubIndex).To(vm => vm.SelectedIndex);
                bindingSet.Bind(this).For(v => v.HasSelectedClub).To(vm => vm.HasSelectedGroup);
                bindingSet.Bind(_drawerHost).For(v => v.BindVisible()).To(vm => vm.HasSelectedGroup).WithConversion<InvertBoolConverter>();
                bindingSet.Bind(_drawerHost.CardsAdapter).For(v => v.ItemsSource).To(vm => vm.PracticeReportCardModels);
                // Tapping a card runs ExpandOrCollapseItemCommand with that item.
                bindingSet.Bind(_drawerHost.CardsAdapter).For(v => v.ItemClick).To(vm => vm.ExpandOrCollapseItemCommand);

                // The no-clubs panel shows only while NoData is true, with its title and
                // description taken from the view model.
                bindingSet.Bind(_drawerHost.ClNoClubs).For(v => v.BindVisible()).To(vm => vm.NoData);
                bindingSet.Bind(_drawerHost.NoClubsTitle).To(vm => vm.NoUsedClubsTitle);
                bindingSet.Bind(_drawerHost.NoClubsDescription).To(vm => vm.NoUsedClubsDescription);

                bindingSet.Bind(_rvDrawerHost).For(v => v.BindVisible()).To(vm => vm.HasSelectedGroup);
                bindingSet.Bind(_rvDrawerHost).For(v => v.ItemsSource).To(vm => vm.ActivityViewModels);
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Disposed after the base call so the view model no longer reaches a drawer host whose
            // view is gone.
            _practiceReportBottomBarPropertyChangedSubscription?.Dispose();
        }

        public override void OnResume()
        {
            base.OnResume();

            // On resume the renderer is marked for update and its cache dropped so the next frame
            // is drawn fresh; PostInvalidate runs even without a renderer.
            if (RenderView.Renderer != null)
            {
                ((IRenderLoopChild)RenderView.Renderer).NeedsUpdate = true;
                RenderView.Renderer.InvalidateCache();
            }
            RenderView.PostInvalidate();
        }

        public override bool OnBackButtonPressed()
        {
            // Back is routed to CloseCommand and reported as handled by returning true.
            ViewModel.CloseCommand.Execute();

            return true;
        }

        protected QuavitoSkiaRenderView RenderView { get; private set; }

        private void InitializeUI(View view)
        {
            _activityPracticeResultsBackButton = view.FindViewById<ImageView>(Resource.Id.activityPracticeResultsBackButton);
            _activityPracticeResultsBackButton.SetTestIdentifier("BackButton");

            _drawerHost = view.FindViewById<DrawerHostView>(Resource.Id.drawerHost);
            // The card adapter needs the binding context and the view model's expand/collapse
            // interaction, so ViewModel must be set before this runs.
            _drawerHost.SetCardsListAdapter((IMvxAndroidBindingContext)BindingContext, ViewModel.ExpandOrCollapseInteraction, ViewModel.NoData);
            _drawerHost.SetTransitionListener(new DrawerTransitionListener(OnTransitionChanged));

            _bottomBar = view.FindViewById<PracticeReportBottomBar>(Resource.Id.practiceResultsBottomBar);
            if (IsBottomBarVisible)
            {
                _bottomBar.SetTestIdentifier("PracticeReportBottomBar");
                _bottomBar.DistanceTypeChangedEvent += BottomBar_DistanceTypeChangedEvent;
                _bottomBar.BallConversionChangedEvent += BottomBar_BallConversionChangedEvent;
            }
            else
            {
                // Gone rather than Invisible so the hidden bar takes no space; its events are not
                // hooked in this case.
                _bottomBar.Visibility = ViewStates.Gone;
            }

            RenderView = view.FindViewById<QuavitoSkiaRenderView>(Resource.Id.skiaRenderView);

            if (RenderView?.LayoutParameters is ViewGroup.MarginLayoutParams mlp)
            {
                // The bottom bar is usually not laid out yet at this point, so its pixel height is
                // added after layout to the drawer height converted to pixels.
                var drawerMargin = (int)Conversions.DpToPx(DrawerMinHeight, Context);
                mlp.BottomMargin = drawerMargin;
                if (IsBottomBarVisible)
                {
                    // Post runs after layout, when Height is known; for example at density 3, 120
                    // dp gives 360 px, and a 150 px bar makes the margin 510 px.
                    _bottomBar.Post(() =>
                    {
                        mlp.BottomMargin = drawerMargin + _bottomBar.Height;
                        RenderView?.RequestLayout();
                    });
                }
            }

            var drawer = _drawerHost.FindViewById(Resource.Id.drawer);
            // Clipping to the outline keeps the drawer's content inside its rounded top corners;
            // the handle below is clipped to a circle.
            drawer.OutlineProvider = new RoundedTopCornersOutlineProvider(8);
            drawer.ClipToOutline = true;

            var handle = _drawerHost.FindViewById(Resource.Id.handle);
            handle.OutlineProvider = new CircleOutlineProvider();
            handle.ClipToOutline = true;

            // These header views are looked up inside the drawer host, not the fragment's root
            // view.
            _siteName = _drawerHost.FindViewById<TextView>(Resource.Id.siteName);
            _date = _drawerHost.FindViewById<TextView>(Resource.Id.date);
            _clubs = _drawerHost.FindViewById<TextView>(Resource.Id.clubs);
            _clubsImage = _drawerHost.FindViewById<ImageView>(Resource.Id.clubs_image);
            _shots = _drawerHost.FindViewById<TextView>(Resource.Id.shots);
        }

        private void InitializeSelectedClubsList(View view)
        {
            _rvDrawerHost = view.FindViewById<DrawerRecyclerView>(Resource.Id.rvDrawerHost);
            _rvDrawerHost.ItemTemplateId = SelectedClubsTemplateId;
            // Keeps up to 20 off-screen item views so swiping back and forth does not rebind them.
            _rvDrawerHost.SetItemViewCacheSize(20);
            _rvDrawerHost.HasFixedSize = true;
            // The adapter receives OnTransitionChanged so item transitions also fade the back
            // button.
            _rvDrawerHost.Adapter = new PracticeReportSelectedClubRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, _rvDrawerHost, OnTransitionChanged);

            // Horizontal, not reversed: position 0 is the leftmost club.
            _layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
            _rvDrawerHost.SetLayoutManager(_layoutManager);
            _carouselSnapHelper = new CarouselSnapHelper(_rvDrawerHost, OnSelectedClubChanged);
            _carouselSnapHelper.AttachToRecyclerView(_rvDrawerHost);
        }

        private void BottomBar_BallConversionChangedEvent(object sender, PracticeReportBallConversionChangedEventArgs e)
        {
            // Writing the model raises its change notification, which reaches
            // ReportBottomBarModelPropertyChanged and lets the drawer redraw.
            ViewModel.PracticeReportBottomBarModel.IsNormalized = e.IsNormalized;
        }

        private void BottomBar_DistanceTypeChangedEvent(object sender, PracticeReportDistanceTypeChangedEventArgs e)
        {
            ViewModel.PracticeReportBottomBarModel.SelectedDistanceType = e.SelectedDistanceType;
        }

        private void OnSelectedClubChanged(object sender, int position)
        {
            // The carousel position is passed as the command parameter.
            ViewModel.SelectShotGroupCommand.Execute(position);
        }

        private void OnTransitionChanged(object sender, float progress)
        {
            // Progress 0 leaves the button opaque, 0.5 half transparent, and exactly 1 hides it
            // with Gone so it takes no taps.
            _activityPracticeResultsBackButton.Alpha = 1f - progress;
            _activityPracticeResultsBackButton.Visibility = progress == 1f ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// A pager snap helper that settles on one club at a time and reports a settled position
        /// only when it differs from the last one.
        /// </summary>
        private class CarouselSnapHelper : PagerSnapHelper
        {
            private readonly RecyclerView _recyclerView;
            private readonly EventHandler<int> _onSelectedClubChanged;
            /// <summary>
            /// Starts at 0 and follows the position the carousel is scrolled to, so snapping onto
            /// the item already selected does not raise a change.
            /// </summary>
            private int _selectedPosition;

            public void SetSelectedPosition(int position) => _selectedPosition = position;

            public CarouselSnapHelper(RecyclerView recyclerView, EventHandler<int> onSelectedClubChanged)
            {
                _recyclerView = recyclerView;
                _onSelectedClubChanged = onSelectedClubChanged;
            }
            public override View FindSnapView(LayoutManager layoutManager)
            {
                // PagerSnapHelper calls this repeatedly while scrolling; the position is reported
                // only once the scroll is idle. With 2 selected, a swipe to 3 fires once with 3,
                // and later calls for 3 do nothing.
                var snapView = base.FindSnapView(layoutManager);
                if (snapView != null)
                {
                    var position = layoutManager.GetPosition(snapView);
                    if (position != _selectedPosition && _recyclerView.ScrollState == RecyclerView.ScrollStateIdle)
                    {
                        _onSelectedClubChanged(snapView, position);
                        _selectedPosition = position;
                    }
                }

                // The snap view is returned whether or not a change was reported, so snapping
                // itself always proceeds.
                return snapView;
            }
        }
    }
}
