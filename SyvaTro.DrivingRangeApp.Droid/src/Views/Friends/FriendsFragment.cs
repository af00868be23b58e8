/*
 * Fragment that shows the friends screen: a list of friend sections, a feedback panel for states
 * such as empty results, a loading spinner and a search card that opens search. OnCreateView
 * inflates the layout, caches its views and subscribes the close button into a shared
 * CompositeDisposable. OnViewCreated then subscribes to the view model's state stream and switches
 * which views are visible for each state kind. OnDestroyView clears those subscriptions before the
 * view goes away. Back press and the close button both finish the host activity.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    using System;
    using Android.Views;
    using Android.Widget;
    using AndroidX.CardView.Widget;
    using AndroidX.RecyclerView.Widget;
    using AndroidX.SwipeRefreshLayout.Widget;
    using Google.Android.Material.ProgressIndicator;
    using SyvaTro.DrivingRangeApp.Droid.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
    using SyvaTro.DrivingRangeApp.Droid.Widgets.Android;
    using SyvaTro.DrivingRangeApp.Extensions;
    using SyvaTro.DrivingRangeApp.Models.Friends;
    using SyvaTro.DrivingRangeApp.Resources;
    using SyvaTro.DrivingRangeApp.ViewModels.Friends;
    using System.Reactive.Disposables;
    using MvvmCross.Platforms.Android.Presenters.Attributes;

    /// <summary>
    /// Shown inside the contentFrame of the activity hosting FriendsActivityViewModel and pushed
    /// onto the back stack.
    /// </summary>
    [MvxFragmentPresentation(FragmentContentId = Resource.Id.contentFrame, ActivityHostViewModelType = typeof(FriendsActivityViewModel), AddToBackStack = true)]
    public class FriendsFragment : BaseFragment<FriendsViewModel>, View.IOnClickListener
    {

        /// <summary>
        /// View references are set in OnCreateView and may be null if the layout lacks an id, which
        /// is why every use goes through the null-conditional operator.
        /// </summary>
        private ScrollView _friendsStateContainer;
        private FriendsStateView _friendsStateView;
        private CircularProgressIndicator _circularProgressIndicator;
        private CardView _searchViewCard;
        private SwipeRefreshLayout _pullToRefresh;
        private TextView _title;
        private RecyclerView _friendsRecyclerView;
        /// <summary>
        /// Readonly and cleared rather than disposed, so the same composite can accept new
        /// subscriptions when the view is recreated, since a disposed CompositeDisposable disposes
        /// anything added to it straight away.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The callback is tied to this fragment's lifecycle, and it finishes the whole
            // activity instead of popping one fragment.
            RequireActivity().OnBackPressedDispatcher
                .AddCallback(this, new OnBackPressedDispatcher(true, () => RequireActivity()?.Finish()));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The base result is not used; the view returned is the layout inflated below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.FragmentFriends, container, false)?.Let(it =>
            {
                _circularProgressIndicator = it.FindViewById<CircularProgressIndicator>(Resource.Id.progressBar);

                _friendsStateContainer = it.FindViewById<ScrollView>(Resource.Id.friendsStateContainer);
                _friendsStateView = it.FindViewById<FriendsStateView>(Resource.Id.friendsStateView);

                // Tapping close finishes the activity; the subscription goes into the composite so
                // OnDestroyView releases it.
                it.FindViewById<ImageView>(Resource.Id.buttonClose)?.Let(imageView => imageView
                    .ObservableFromClick()
                    .Subscribe(_ => RequireActivity()?.Finish())
                    .DisposeWith(_compositeDisposable));

                _searchViewCard = it.FindViewById<CardView>(Resource.Id.searchViewCard);

                _pullToRefresh = it.FindViewById<SwipeRefreshLayout>(Resource.Id.pullToRefresh);

                it.FindViewById<TextView>(Resource.Id.searchViewHeader)?.SetText(Strings.Friends_Search_PlaceHolder);
                // Swipe-to-refresh is turned off, so this layout is only shown or hidden as a
                // container for the list.
                if (_pullToRefresh != null)
                    _pullToRefresh.Enabled = false;
                _title = it.FindViewById<TextView>(Resource.Id.toolbarTitle);
                _friendsRecyclerView = it.FindViewById<RecyclerView>(Resource.Id.friendsRecyclerView)?.Let(recyclerView =>
                {
                    recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
                    // Tells RecyclerView that adapter changes never alter its own size, so it can
                    // skip relayout of itself.
                    recyclerView.HasFixedSize = true;
                    recyclerView.SetItemAnimator(new DefaultItemAnimator());
                });
            });
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The fragment is the listener; OnClick forwards every tap to the view model.
            _searchViewCard?.SetOnClickListener(this);

            // Each emission sets the toolbar title first, whatever its kind, then adjusts
            // visibility; a state matching no case changes only the title.
            ViewModel.FriendsStateObservable().Observe(state =>
            {
                _title?.SetText(state.ToolbarText);
                switch (state)
                {
                    case FriendsState.FriendsListState friendsState:
                        _friendsStateContainer?.IsVisible(false);
                        _searchViewCard?.IsVisible(true);
                        _pullToRefresh?.IsVisible(true);
                        // A new adapter is built for every list state, so the whole list is
                        // rebuilt; tapping a row executes NavigateToCommand with that friend.
                        _friendsRecyclerView?.SetAdapter(
                            new FriendsAdapter(friendsState.FriendsSections, friend =>
                                    ViewModel.NavigateToCommand.Execute(friend)));
                        break;
                    case FriendsState.FeedbackState feedbackState:
                        // The fourth deconstructed value is discarded; only icon, title and
                        // subtitle reach the state view.
                        feedbackState.Deconstruct(
                            out var icon,
                            out var titleKey,
                            out var subtitleKey,
                            out var _);
                        _friendsStateView?.SetState(
                            new FriendsStateView.State(
                                subtitle: subtitleKey,
                                title: titleKey, icon: icon));
                        // Feedback keeps the search card visible but swaps the list container for
                        // the state panel.
                        _searchViewCard?.IsVisible(true);
                        _friendsStateContainer?.IsVisible(true);
                        _pullToRefresh?.IsVisible(false);
                        break;
                    // Loading toggles only the spinner, so the list or feedback panel from the
                    // previous state stays as it was.
                    case FriendsState.Loading loading:
                        _circularProgressIndicator?.IsVisible(loading.IsLoading);
                        break;
                }
            });
        }

        public override void OnDestroyView()
        {
            // Cleared before the base call so the close-button subscription does not outlive the
            // view it belongs to.
            _compositeDisposable.Clear();
            // Detaching the listener drops the view's reference back to this fragment.
            _searchViewCard?.SetOnClickListener(null);
            base.OnDestroyView();
        }

        public void OnClick(View v)
        {
            ViewModel.OnSearchCardClicked();
        }

        /// <summary>
        /// Applies a state exactly as the observer in OnViewCreated does, except that row taps go
        /// through HandleClick.
        /// </summary>
        private void HandleState(FriendsState state)
        {
            _title?.SetText(state.ToolbarText);
            switch (state)
            {
                case FriendsState.FriendsListState friendsState:
                    _friendsStateContainer?.IsVisible(false);
                    _searchViewCard?.IsVisible(true);
                    _pullToRefresh?.IsVisible(true);
                    _friendsRecyclerView?.SetAdapter(
                        new FriendsAdapter(friendsState.FriendsSections, friend =>
                            HandleClick(friend)));
                    break;
                case FriendsState.FeedbackState feedbackState:
                    feedbackState.Deconstruct(
                        out var icon,
                        out var titleKey,
                        out var subtitleKey,
                        out var _);
                    _friendsStateView?.SetState(
                        new FriendsStateView.State(
                            subtitle: subtitleKey,
                            title: titleKey, icon: icon));
                    _searchViewCard?.IsVisible(true);
                    _friendsStateContainer?.IsVisible(true);
                    _pullToRefresh?.IsVisible(false);
                    break;
                case FriendsState.Loading loading:
                    _circularProgressIndicator?.IsVisible(loading.IsLoading);
                    break;
            }
        }

        /// <summary>
        /// Executes NavigateToCommand with the tapped friend, the same command the inline adapter
        /// callbacks use.
        /// </summary>
        private void HandleClick(Friend friend)
        {
            ViewModel.NavigateToCommand.Execute(friend);
        }
    }
}
