/*
 * Activity for searching friends by name. OnCreate sets the layout, InitUi caches and configures
 * the views, and ObserveState then feeds each view model state into HandleState, which toggles the
 * list, the feedback panel and the refresh spinner. Typed text reaches the view model through the
 * SearchView query listener attached in OnResume: empty text cancels the search and any other text
 * starts one. Results are pushed into a diffing adapter that is created once and reused for every
 * result.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using AndroidX.RecyclerView.Widget;
    using AndroidX.SwipeRefreshLayout.Widget;
    using SyvaTro.DrivingRangeApp.Droid.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
    using SyvaTro.DrivingRangeApp.Droid.Widgets.Android;
    using SyvaTro.DrivingRangeApp.Extensions;
    using SyvaTro.DrivingRangeApp.Models.Friends;
    using SyvaTro.DrivingRangeApp.Resources;
    using SyvaTro.DrivingRangeApp.ViewModels.Friends;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using SearchView = AndroidX.AppCompat.Widget.SearchView;

    /// <summary>
    /// SingleTask keeps at most one instance of this activity in its task; orientation is locked.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(LaunchMode = LaunchMode.SingleTask, Theme = "@style/FriendsSearchActivityTheme",
        ScreenOrientation = ScreenOrientation.Locked)]
    public class FriendsSearchActivity : BaseActivity<FriendsSearchViewModel>, View.IOnClickListener,
        SearchView.IOnQueryTextListener
    {

        /// <summary>
        /// Set by InitUi; the adapter is created once there and reused for every result list.
        /// </summary>
        private SwipeRefreshLayout _swipeRefreshLayout;
        private ScrollView _friendsStateContainer;
        private SearchView _searchView;
        private RecyclerView _searchRecyclerView;
        private FriendsStateView _friendsStateView;
        private FriendsSearchAdapter _friendsSearchAdapter;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActivityFriendsSearch);
            InitUi();
            // ObserveState runs after InitUi so the fields are assigned before the first state
            // arrives.
            ObserveState();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Requires InitUi to have found the search view, and re-attaches the same listener on
            // every resume.
            _searchView.SetOnQueryTextListener(this);
        }

        protected override void OnPause()
        {
            // Hides the keyboard before the activity leaves the foreground.
            this.HideKeyboard(_searchView);
            base.OnPause();
        }

        private void InitUi()
        {
            _swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(2131297544);
            // Swipe is disabled, so this layout serves only as a refresh spinner driven by loading
            // states.
            _swipeRefreshLayout?.SetEnabled(false);
            _friendsStateContainer = FindViewById<ScrollView>(Resource.Id.friendsStateContainer);
            _friendsStateView = FindViewById<FriendsStateView>(Resource.Id.friendsStateView);
            FindViewById<ImageView>(Resource.Id.buttonBack)?.SetOnClickListener(this);
            FindViewById<SearchView>(Resource.Id.searchView)?.Let(it =>
            {
                _searchView = it;
                // Looks up this activity's searchable configuration from the system SearchManager;
                // if the service cast fails, null is passed.
                it.SetSearchableInfo(
                    (GetSystemService(Context.SearchService) as SearchManager)?.GetSearchableInfo(ComponentName));
                // Opens the search field already expanded instead of collapsed to an icon.
                it.OnActionViewExpanded();
                it.InputType = 8193;
                // ORs onto the existing options: the keyboard shows a search action key and never
                // switches to a fullscreen or extracted editor.
                it.ImeOptions |=
                    (int)ImeAction.Search | (int)ImeFlags.NoFullscreen | (int)ImeFlags.NoExtractUi;
                it.QueryHint = Strings.Friends_Search_PlaceHolder;
            });

            _searchRecyclerView = FindViewById<RecyclerView>(2131296816)?.Let(it =>
            {
                it.HasFixedSize = true;
                it.SetLayoutManager(new LinearLayoutManager(this));
                it.SetItemAnimator(new DefaultItemAnimator());

                // DiffCallback lets SubmitList compute item changes instead of rebuilding the
                // list; a row tap executes NavigateToCommand.
                _friendsSearchAdapter = new FriendsSearchAdapter(new FriendsSearchAdapter.DiffCallback(), friend =>
                    ViewModel.NavigateToCommand.Execute(friend));

                it.SetAdapter(_friendsSearchAdapter);
            });
        }

        private void ObserveState()
        {
            ViewModel.FriendsSearchState().Observe(HandleState);
        }

        public void OnClick(View v)
        {
            // The back button is the only view using this listener, so every click simply closes
            // the activity.
            Finish();
        }

        public bool OnQueryTextChange(string newText)
        {
            // Only the exact empty string cancels; a null text would be passed on to
            // OnSearchChanged.
            if (newText == string.Empty)
                ViewModel.CancelSearch();
            else
                ViewModel.OnSearchChanged(newText);

            // Returning true marks the change as handled by this listener.
            return true;
        }

        public bool OnQueryTextSubmit(string newText)
        {
            // Submitting hides the keyboard, drops focus and sends the query again; returning true
            // stops SearchView from running its default submit action.
            this.HideKeyboard(_searchView);
            _searchView.ClearFocus();
            ViewModel.OnSearchChanged(newText);
            return true;
        }

        private void HandleState(FriendsSearchState state)
        {
            switch (state)
            {
                // Feedback hides both the list and the refresh layout and shows the state panel
                // instead.
                case FriendsSearchState.Feedback feedback:
                    feedback.Deconstruct(
                        out var icon,
                        out var titleKey,
                        out var subtitleKey);
                    _friendsStateContainer?.IsVisible(true);
                    _swipeRefreshLayout?.IsVisible(false);
                    _searchRecyclerView?.IsVisible(false);
                    _friendsStateView?.SetState(
                        new FriendsStateView.State(
                            subtitle: subtitleKey,
                            title: titleKey, icon: icon));
                    break;
                // Loading only shows the spinner; the list and feedback panel keep their previous
                // visibility.
                case FriendsSearchState.Loading loading:
                    _swipeRefreshLayout?.IsVisible(true);
                    _swipeRefreshLayout?.SetRefreshing(loading.IsLoading);
                    break;
                case FriendsSearchState.Success success:
                    _friendsStateContainer?.IsVisible(false);
                    _swipeRefreshLayout?.IsVisible(true);
                    _swipeRefreshLayout?.SetRefreshing(false);
                    _searchRecyclerView?.IsVisible(true);
                    // ToList hands over a new list instance, since ListAdapter ignores a
                    // submission that is the same instance as its current list.
                    _friendsSearchAdapter?.SubmitList(success.Friends.ToList());
                    break;
            }
        }
    }
}
