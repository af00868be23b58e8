/*
 * Shows the signed-in user's activities as a two-column grid in a tab, with pull-to-refresh,
 * loading more on scroll, a filter popup and a delete confirmation dialog. OnCreateView inflates
 * the layout, then InitializeUi finds the views and builds the grid, its adapter, the scroll
 * listener and the filter popup, then InitializeBindings connects all of them to
 * ActivityTabViewModel, and last CreateDeleteDialog builds the dialog. The view model drives the
 * fragment through bound interaction properties whose Requested events show the delete dialog,
 * toggle the filter popup or add a banner. InitializeUi must run before InitializeBindings,
 * because every binding target is a field it assigns, including the popup's _adapter.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.Dialog;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using Color = Android.Graphics.Color;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    [Register("syvatro.drivingrangeapp.droid.views.activity.ActivityGridTabFragment")]
    public class ActivityGridTabFragment : BaseTabFragment<ActivityTabViewModel>
	{
        public override int FragmentContainerId => -1;

        /// <summary>
        /// Built once in CreateDeleteDialog and reused for every confirmation; each request only
        /// replaces its title and message.
        /// </summary>
        private AlertDialog _deletingDialog;
        private ListPopupWindow _filterActivitiesPopup;

        private IMvxInteraction<ConfirmDeletionInteraction> _confirmDeletionInteraction;
        /// <summary>
        /// Bound one way from vm.Interaction. The setter detaches the handler from the previous
        /// interaction before storing the new one, so a replaced view model no longer reaches this
        /// fragment and a rebind does not attach the handler twice; a null value only detaches.
        /// </summary>
        public IMvxInteraction<ConfirmDeletionInteraction> ConfirmDeletionInteraction
        {
            get => _confirmDeletionInteraction;
            set
            {
                if (_confirmDeletionInteraction != null)
                {
                    _confirmDeletionInteraction.Requested -= OnInteractionRequested;
                }
                _confirmDeletionInteraction = value;
                if (value == null)
                {
                    return;
                }
                _confirmDeletionInteraction.Requested += OnInteractionRequested;
            }
        }

        private IMvxInteraction<Models.Shared.BannerInfo> _bannerInteraction;
        public IMvxInteraction<Models.Shared.BannerInfo> BannerInteraction
        {
            get => _bannerInteraction;
            set
            {
                if (_bannerInteraction != null)
                {
                    _bannerInteraction.Requested -= OnBannerInteractionRequested;
                }
                _bannerInteraction = value;
                if (_bannerInteraction == null)
                {
                    return;
                }
                _bannerInteraction.Requested += OnBannerInteractionRequested;
            }
        }

        /// <summary>
        /// Holds the callback of the latest confirmation request. Only the Delete button invokes
        /// it, with DialogResult.Ok; Cancel, the back button or a touch outside close the dialog
        /// without calling it.
        /// </summary>
        private Action<DialogResult> _interactionCallback;

        private int _scrollToTop;
        /// <summary>
        /// The number itself is never used for a position: every assignment, including the first
        /// one pushed by Apply, scrolls the grid to item 0 with offset 0. The view model triggers a
        /// scroll by changing the value. _gridLayoutManager already exists then, since InitializeUi
        /// runs before the bindings.
        /// </summary>
        public int ScrollToTop {
            get => _scrollToTop;
            set {
                _scrollToTop = value;
                _gridLayoutManager.ScrollToPositionWithOffset(0, 0);
            }
        }
        
        private IMvxInteraction _toggleFiltersInteraction;
        public IMvxInteraction ToggleFiltersInteraction
        {
            get => _toggleFiltersInteraction;
            set
            {
                if (_toggleFiltersInteraction != null)
                {
                    _toggleFiltersInteraction.Requested -= FiltersInteraction_Requested;
                }
                _toggleFiltersInteraction = value;
                if (value == null)
                {
                    return;
                }
                _toggleFiltersInteraction.Requested += FiltersInteraction_Requested;
            }
        }

        /// <summary>
        /// Shared by the layout manager and the spacing decoration so both work with the same two
        /// columns.
        /// </summary>
        private const int _spanCount = 2;
        private TextView _tvActivityTabTitle;
        private ImageView _headerFilterIcon;
        private ImageView _noActivitiesImage;
        private TextView _noActivitiesTitle;
        private ConstraintLayout _parentContainer;

        private MvxRecyclerView _activitiesGridView;
        private ActivityGridTabAdapter _activitiesGridAdapter;
        private Extensions.RecyclerViewScrollYListener _scrollYListener;
        private MvvmCross.DroidX.MvxSwipeRefreshLayout _swipeRefreshLayout;
        private MvxGuardedGridLayoutManager _gridLayoutManager;

        /// <summary>
        /// Adapter of the filter popup, created in CreatePopup and bound to vm.FilterModels.
        /// </summary>
        private ActivityFilterAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_activity_grid_tab, container, false);

            // Fills the view fields that InitializeBindings uses as targets, so this order must
            // stay.
            InitializeUi(view);
            InitializeBindings();

            CreateDeleteDialog();

            return view;
        }

        public override void OnDestroy()
        {
            // The scroll listener is removed before it is disposed so the grid does not call a
            // disposed listener; the dialog is disposed in the same block.
            if (_activitiesGridView != null && _scrollYListener != null)
            {
                _activitiesGridView.RemoveOnScrollListener(_scrollYListener);
                _scrollYListener.Dispose();
                _scrollYListener = null;
                _deletingDialog.Dispose();
            }

            if (_filterActivitiesPopup != null)
            {
                // Detaches the click handler attached in CreatePopup.
                _filterActivitiesPopup.ItemClick -= PopupWindowOnItemClick;
            }

            base.OnDestroy();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Asks the refresh, load-more and selection commands to cancel their running work when
            // the fragment pauses.
            ViewModel.RefreshActivitiesCommand.Cancel();
            ViewModel.ActivitiesLoadMoreCommand.Cancel();
            ViewModel.ActivitySelectedCommand.Cancel();
        }


        protected override void OnLanguageDidChange()
        {
            base.OnLanguageDidChange();

            // The language can change before OnCreateView has found the title view, so it is
            // checked for null.
            if (_tvActivityTabTitle != null)
            {
                _tvActivityTabTitle.Text = Strings.ActivityTabTitle;
            }

            // Rebinds the visible cells so their texts are redrawn in the new language.
            _activitiesGridAdapter?.NotifyDataSetChanged();
        }

        private void OnInteractionRequested(object sender, MvxValueEventArgs<ConfirmDeletionInteraction> e)
        {
            // Stored before the dialog is shown so that Delete answers this request and not an
            // earlier one.
            _interactionCallback = e.Value.Callback;
            _deletingDialog.SetTitle(e.Value.Title);
            _deletingDialog.SetMessage(e.Value.Subtitle);
            _deletingDialog?.Show();
        }

        private void CreateDeleteDialog()
        {
            var builder = new MaterialAlertDialogBuilder(Context, Resource.Style.DeleteActivityDialog);
            // The dialog is cancelled first, then Ok is reported through the stored callback.
            builder.SetPositiveButton(Strings.Delete, (o, args) =>
            {
                _deletingDialog?.Cancel();
                _interactionCallback(DialogResult.Ok);
            });
            builder.SetNegativeButton(Strings.Cancel, (o, args) => { _deletingDialog?.Cancel(); });

            _deletingDialog = builder.Create();
            // Lets the back button and an outside touch close the dialog, which, like Cancel,
            // reports nothing.
            _deletingDialog?.SetCancelable(true);
        }

        private void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<ActivityGridTabFragment, ActivityTabViewModel>();

            bindingSet
                .Bind(this)
                .For(view => view.BannerInteraction)
                .To(vm => vm.BannerInteraction).OneWay();

            bindingSet.Bind(_headerFilterIcon).For(v => v.BindClick()).To(vm => vm.ShowFiltersCommand);
            // The filter icon is hidden while logged out, and is only clickable while
            // CanOpenFilter is true.
            bindingSet.Bind(_headerFilterIcon).For(v => v.BindHidden()).To(vm => vm.IsLoggedOut);
            bindingSet.Bind(_headerFilterIcon).For(v => v.Enabled).To(vm => vm.CanOpenFilter);

            // The popup list shows vm.FilterModels; a click on it is handled in
            // PopupWindowOnItemClick.
            bindingSet.Bind(_adapter).For(v => v.ItemsSource).To(vm => vm.FilterModels);
            bindingSet.Bind(this).For(v => v.ToggleFiltersInteraction).To(vm => vm.ToggleFiltersInteraction);

            // Page title
            bindingSet.Bind(_tvActivityTabTitle).For(v => v.Text).To(vm => vm.ViewTitle);
            bindingSet.Bind(_tvActivityTabTitle).For(v => v.BindTestIdentifier()).To(vm => vm.ActivityTabTitleId);

            // Refresh
            bindingSet.Bind(_swipeRefreshLayout).For(v => v.RefreshCommand).To(vm => vm.RefreshActivitiesCommand);
            bindingSet.Bind(_swipeRefreshLayout).For(v => v.Refreshing).To(vm => vm.IsRefreshingActivityData);
            // Pull-to-refresh is enabled only when logged in, by inverting IsLoggedOut.
            bindingSet.Bind(_swipeRefreshLayout).For(v => v.Enabled).To(vm => vm.IsLoggedOut).WithConversion<InvertBoolConverter>(null);

            // The empty-state title and image are hidden as soon as HasActivityData is true.
            bindingSet.Bind(_noActivitiesTitle).For(v => v.BindHidden()).To(vm => vm.HasActivityData);
            bindingSet.Bind(_noActivitiesImage).For(v => v.BindHidden()).To(vm => vm.HasActivityData);

            bindingSet.Bind(_noActivitiesImage).For(v => v.BindTestIdentifier()).To(vm => vm.ActivityTabImageEmptyId);
            bindingSet.Bind(_noActivitiesTitle).For(v => v.Text).To(vm => vm.ActivityEmptyListText);
            bindingSet.Bind(_noActivitiesTitle).For(v => v.BindTestIdentifier()).To(vm => vm.ActivityTabTitleEmptyId);

            bindingSet.Bind(_activitiesGridView).For(v => v.BindTestIdentifier()).To(vm => vm.ActivityTabTableId);

            bindingSet.Bind(_activitiesGridView).For(v => v.BindHidden()).To(vm => vm.IsLoggedOut);

            bindingSet.Bind(_activitiesGridAdapter).For(v => v.ItemsSource).To(vm => vm.Activities);
            bindingSet.Bind(_activitiesGridAdapter).For(v => v.ItemClick).To(vm => vm.ActivitySelectedCommand);
            // A tap on an activity runs ActivitySelectedCommand, and a long press runs
            // DeleteActivityCommand.
            bindingSet.Bind(_activitiesGridAdapter).For(v => v.ItemLongClick).To(vm => vm.DeleteActivityCommand);

            bindingSet.Bind(this).For(v => v.ConfirmDeletionInteraction).To(vm => vm.Interaction).OneWay();

            bindingSet.Bind(this).For(v => v.ScrollToTop).To(vm => vm.ScrollToTop).OneWay();

            // Apply pushes the current view model values, so the property setters above,
            // ScrollToTop included, run once here.
            bindingSet.Apply();
        }

        private void InitializeUi(View view)
        {
            _noActivitiesImage = view.FindViewById<ImageView>(Resource.Id.noActivityImage);
            _noActivitiesTitle = view.FindViewById<TextView>(Resource.Id.noActivityTitle);
            _tvActivityTabTitle = view.FindViewById<TextView>(Resource.Id.tvActivityTabTitle);
            _headerFilterIcon = view.FindViewById<ImageView>(Resource.Id.activity_tab_header_filter_icon);
            _swipeRefreshLayout = view.FindViewById<MvvmCross.DroidX.MvxSwipeRefreshLayout>(Resource.Id.swipeToRefreshLayout);
            _swipeRefreshLayout?.SetColorSchemeResources(Resource.Color.SyvatroOrange);
            _activitiesGridView = view.FindViewById<MvxRecyclerView>(Resource.Id.activityRecyclerView);
            _parentContainer = view.FindViewById<ConstraintLayout>(Resource.Id.parentContainer);

            _gridLayoutManager = new MvxGuardedGridLayoutManager(Context, _spanCount);
            _activitiesGridView.SetLayoutManager(_gridLayoutManager);
            _activitiesGridAdapter = new ActivityGridTabAdapter((IMvxAndroidBindingContext)BindingContext);

            // Span sizes come from ActivityListSpanSize, which is given the adapter, instead of
            // each item taking one column.
            _gridLayoutManager.SetSpanSizeLookup(new ActivityListSpanSize(_activitiesGridAdapter));
            _activitiesGridView.Adapter = _activitiesGridAdapter;
            _activitiesGridView.AddItemDecoration(new ActivityGridSpacingItemDecoration(_spanCount));

            // The listener calls OnActivitiesScrollChange; when it fires is decided inside
            // RecyclerViewScrollYListener.
            _scrollYListener = new Extensions.RecyclerViewScrollYListener(_gridLayoutManager, OnActivitiesScrollChange);
            _activitiesGridView.AddOnScrollListener(_scrollYListener);

            // Created last because the popup is anchored to _headerFilterIcon, found above.
            _filterActivitiesPopup = CreatePopup();
        }

        private ListPopupWindow CreatePopup()
        {
            var popup = new ListPopupWindow(Context);
            popup.ItemClick += PopupWindowOnItemClick;
            // Full width, as tall as its rows and modal, so a touch outside closes it and does not
            // reach the grid.
            popup.Width = ViewGroup.LayoutParams.MatchParent;
            popup.Height = ViewGroup.LayoutParams.WrapContent;
            popup.Modal = true;
            popup.AnchorView = _headerFilterIcon;

            // Shares the fragment's binding context with the grid adapter.
            _adapter = new ActivityFilterAdapter(Context, (IMvxAndroidBindingContext)BindingContext);
            popup.SetAdapter(_adapter);

            return popup;
        }

        private void PopupWindowOnItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            // The clicked position indexes the bound FilterModels; the as cast passes null to
            // FilterChangedCommand for an item that is not an ActivityListFilterModel.
            var item = _adapter.ItemsSource.ElementAt(args.Position) as Models.ActivityList.ActivityListFilterModel;
            ViewModel.FilterChangedCommand.Execute(item);
        }
        
        private void FiltersInteraction_Requested(object sender, EventArgs e)
        {
            // The same interaction both opens and closes the popup: if it is showing it is
            // dismissed, otherwise it is shown.
            if (_filterActivitiesPopup.IsShowing)
            {
                _filterActivitiesPopup.Dismiss();
                return;
            }
            _filterActivitiesPopup.Show();
        }

        private void OnActivitiesScrollChange()
        {
            // No extra page is requested during a refresh or while logged out.
            if (ViewModel.IsRefreshingActivityData || ViewModel.IsLoggedOut)
            {
                return;
            }

            if (ViewModel.ActivitiesLoadMoreCommand.CanExecute())
            {
                // A null entry is appended to the bound list before loading starts, so the adapter
                // receives one more item than there are activities; with 10 activities the list
                // holds 11 entries, the last one null. ExecuteAsync is not awaited, so this method
                // returns as soon as the load has started.
                ViewModel.Activities.Add(null);
                ViewModel.ActivitiesLoadMoreCommand?.ExecuteAsync();
            }
        }

        private void OnBannerInteractionRequested(object sender, MvxValueEventArgs<Models.Shared.BannerInfo> e)
        {
            var banner = e.Value;
            // The banner is added to the root ConstraintLayout through the AddBanner extension.
            _parentContainer.AddBanner(banner);
        }
    }
}
