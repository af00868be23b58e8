/*
 * Hosts the games leaderboard tab: a swipe-to-refresh list of player rows plus three filter lists
 * for location, game and interval. OnCreateView inflates the layout, finds the views, binds them
 * to the view model and weakly subscribes to its property changes. OnPropertyChanged freezes the
 * list while loading and sizes each filter list to its longest value, measured in the Oswald font.
 * The Oswald measurement is clamped between fractions of the fragment's width. OnResume fetches
 * data when no location filter exists yet and then replays the three filter notifications so their
 * widths are set. A scroll listener on the list requests more rows and reports whether the
 * player's own row is fully on screen.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Models.Home;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games
{
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.games.GamesLeaderboardsView")]
    public class GamesLeaderboardsView : BaseTabFragment<GamesLeaderboardsViewModel>
    {
        private IDisposable _viewModelPropertyChangedSubscription;

        private TextView _title;
        private MvxSwipeRefreshLayout _swipeToRefresh;
        private MvxRecyclerView _filterListLocation;
        private MvxRecyclerView _filterListGame;
        private MvxRecyclerView _filterListInterval;
        private GlideImageView _playerImage;

        private MvxRecyclerView _leaderboard;
        private RecyclerViewScrollYListener _scrollYListener;
        private LeaderboardsAdapter _adapter;
        private int _padding;
        private Microsoft.Extensions.Logging.ILogger<GamesLeaderboardsView> _logger;

        public override int FragmentContainerId => 0;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = this.BindingInflate(Resource.Layout.GamesLeaderboards, container, false);
            if (view is ViewGroup viewGroup)
            {
                // Stops the root's layout transition from also animating its parent views when
                // children change.
                viewGroup.LayoutTransition?.SetAnimateParentHierarchy(false);
            }

            // The views must be found before the bindings are created, because the binding set
            // targets these fields.
            InitializeUi(view);
            InitializeBindings();

            // Subscribe to VM property updates
            _viewModelPropertyChangedSubscription = ViewModel.WeakSubscribe(OnPropertyChanged);

            return view;
        }

        public override void OnDestroyView()
        {
            if (_scrollYListener != null)
            {
                // The listener is detached, disposed and cleared, so a recreated view registers a
                // fresh one in InitializeUi.
                _leaderboard?.RemoveOnScrollListener(_scrollYListener);
                _scrollYListener.Dispose();
                _scrollYListener = null;
            }

            // Correctly dispose subscription
            _viewModelPropertyChangedSubscription?.Dispose();

            base.OnDestroyView();
        }
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetDemoButtonsBottomMargin(44);
        }

        protected override void OnLanguageDidChange()
        {
            base.OnLanguageDidChange();
            // Rebinds every visible row so the texts appear in the new language, then sets the
            // title again.
            _adapter.NotifyDataSetChanged();
            ViewModel.SetTitle(Strings.GamesLeaderboards);
        }

        private void InitializeUi(View view)
        {
            _title = view.FindViewById<TextView>(Resource.Id.title);
            _leaderboard = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerview_leaderboard);
            // Rows alternate between these two colors in OnBindViewHolder. HasStableIds relies on
            // the adapter's GetItemId, which gives each player a fixed id.
            _adapter = new LeaderboardsAdapter((IMvxAndroidBindingContext)BindingContext)
            {
                OddColor = Colors.LeaderboardOddRowColor.ToAndroidColor(-1),
                EvenColor = Colors.LeaderboardEvenRowColor.ToAndroidColor(-1),
                HasStableIds = true
            };

            _leaderboard.Adapter = _adapter;
            _leaderboard.HasFixedSize = true;

            _swipeToRefresh = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.recyclerview_leaderboard_swiperefresh);

            _filterListLocation = view.FindViewById<MvxRecyclerView>(Resource.Id.filters_list_location);
            _filterListGame = view.FindViewById<MvxRecyclerView>(Resource.Id.filters_list_game);
            _filterListInterval = view.FindViewById<MvxRecyclerView>(Resource.Id.filters_list_interval);

            _playerImage = view.FindViewById<GlideImageView>(Resource.Id.player_image);
            _playerImage.CacheType = AppCore.ImageLoading.GlideExtensions.CacheType.MemoryAndDisk;
            _playerImage.AddOutlineProvider(new CircleOutlineProvider());

            DividerItemDecoration itemDecoration = new DividerItemDecoration(
                Context,
                DividerItemDecoration.Vertical);
            // A rectangle one pixel high, tinted with DividerColor, serves as the divider. A
            // single decoration instance is shared by all four lists.
            var drawable = new Android.Graphics.Drawables.ShapeDrawable(new Android.Graphics.Drawables.Shapes.RectShape());
            drawable.SetColorFilter(new Color(ContextCompat.GetColor(Context, Resource.Color.DividerColor)));
            drawable.SetIntrinsicHeight(1);
            itemDecoration.Drawable = drawable;

            _filterListLocation.AddItemDecoration(itemDecoration);
            _filterListGame.AddItemDecoration(itemDecoration);
            _filterListInterval.AddItemDecoration(itemDecoration);
            _leaderboard.AddItemDecoration(itemDecoration);

            // The cast requires the leaderboard to use a LinearLayoutManager.
            // OnLeaderboardScrollChange reads its visible range the same way.
            _scrollYListener = new RecyclerViewScrollYListener((LinearLayoutManager)_leaderboard.GetLayoutManager(), OnLeaderboardScrollChange);
            _leaderboard.AddOnScrollListener(_scrollYListener);
        }

        private void OnLeaderboardScrollChange()
        {
            LinearLayoutManager layoutManager = _leaderboard.GetLayoutManager() as LinearLayoutManager;
            if (layoutManager == null)
            {
                return;
            }

            int lastVisibleItem = layoutManager.FindLastCompletelyVisibleItemPosition();
            // Every scroll notification asks for more rows, and the command's CanExecute decides
            // whether a load actually starts.
            if (ViewModel.LoadMoreCommand.CanExecute())
            {
                ViewModel.LoadMoreCommand?.ExecuteAsync(null);
            }

            int firstVisibleItem = layoutManager.FindFirstCompletelyVisibleItemPosition();
            if (_leaderboard.GetAdapter() is LeaderboardsAdapter adapter)
            {
                bool meIsVisible = false;
                // Only fully visible rows count. For example, if rows 3 to 9 are fully shown and
                // row 7 is the player's, IsMeShowing becomes true. If the player's row is only
                // partly on screen, it becomes false.
                for (int i = firstVisibleItem; i <= lastVisibleItem; i++)
                {
                    if (adapter.GetItem(i) is GamesLeaderboardsItemViewModel item &&
                        item.IsMe)
                    {
                        meIsVisible = true;
                        break;
                    }
                }

                ViewModel.IsMeShowing = meIsVisible;
            }
        }

        private Paint CreateTextPaint()
        {
            Paint paint = new Paint();

            // The text size and font match the filter labels, so measurements taken with this
            // paint approximate their rendered width.
            Typeface oswaldFont = ResourcesCompat.GetFont(Context, Resource.Font.oswald);
            paint.SetTypeface(oswaldFont);

            float textSizeInSp = 16; // all of the views uses this size
            float textSizeInPx = TypedValue.ApplyDimension(
                ComplexUnitType.Sp,
                textSizeInSp,
                Context.Resources.DisplayMetrics);
            paint.TextSize = textSizeInPx; // set the text size with the converted px value
            return paint;
        }

        private int GetTextWidth(string text)
        {
            using (var paint = CreateTextPaint())
            using (var bounds = new Rect())
            {
                // The text is measured in upper case, matching how the filter values are measured
                // for display.
                paint.GetTextBounds(text.ToUpperInvariant(), 0, text.Length, bounds);
                return bounds.Width();
            }
        }

        private int GetPadding()
        {
            // Zero means "not yet computed", so the dp-to-pixel conversion runs once and is cached
            // in the field.
            if (_padding == 0)
            {
                int paddingInDp = 50;
                float paddingInPx = TypedValue.ApplyDimension(
                    ComplexUnitType.Dip,
                    paddingInDp,
                    Context.Resources.DisplayMetrics);
                _padding = (int)paddingInPx;
            }

            return _padding;
        }

        private int GetMaxWidth(string longestText, int minWidth, int maxWidth)
        {
            // Phones add 50dp of padding to the measured text, while other devices add none. For
            // example, at a density of 2 the padding is 100px. A 180px text then needs 280px,
            // which is raised to a 540px minimum. An 800px text needs 900px, which is cut to an
            // 810px maximum.
            int padding = IsPhone ? GetPadding() : 0;
            int textWidth = GetTextWidth(longestText) + padding;
            int expectedWidth = System.Math.Max(minWidth, textWidth);
            if (expectedWidth > maxWidth)
            {
                return maxWidth;
            }

            return expectedWidth;
        }

        private void SetFilterWidth(GamesLeaderboardFilterViewModel viewModel, int minWidth, int maxWidth, MvxRecyclerView view)
        {
            if (viewModel == null)
            {
                return;
            }

            // The longest value is picked by character count, not by pixel width. PossibleValues
            // must not be empty, since First throws on an empty sequence.
            string longestText = viewModel.PossibleValues.Select(v => v.Value).OrderByDescending(v => v.Length).First();
            int width = GetMaxWidth(longestText, minWidth, maxWidth);

            using (ConstraintSet constraintSet = new ConstraintSet())
            {
                // The constraints are cloned from the fragment's root, which must be a
                // ConstraintLayout. Only the target list's minimum width is changed before the
                // constraints are applied back.
                constraintSet.Clone((ConstraintLayout) View);
                constraintSet.ConstrainMinWidth(view.Id, width);
                constraintSet.ApplyTo((ConstraintLayout)View);
            }
        }

        Microsoft.Extensions.Logging.ILogger<GamesLeaderboardsView> Logger
        {
            get
            {
                if (_logger == null)
                {
                    // Resolved lazily from the MvvmCross container. If nothing is registered, the
                    // field stays null and resolution is retried on the next access, so callers
                    // use a null-conditional call.
                    Mvx.IoCProvider.TryResolve(out _logger);
                }

                return _logger;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications can arrive after the view is detached, and widths cannot be computed
            // without a view.
            if (Context == null || View == null)
            {
                return;
            }

            // Before the first layout the width is zero, and every derived minimum and maximum
            // would be zero, so sizing is skipped and logged.
            if (this.View.Width <= 0)
            {
                Logger?.LogError("LeaderboardsView View width is 0!");
                return;
            }
            if (e.PropertyName == nameof(ViewModel.IsLoading))
            {
                // Freezes the list's layout while loading and unfreezes it when loading ends.
                _leaderboard.LayoutFrozen = ViewModel.IsLoading;
                return;
            }
            // Set min width of Location filter list -> as it's centered then add desired width on each side.
            if (e.PropertyName == nameof(ViewModel.LocationFilterViewModel) ||
                e.PropertyName == nameof(ViewModel.LocationFilterViewModel) + "." + nameof(ViewModel.LocationFilterViewModel.PossibleValues))
            {
                // The location list is centered, so it gets 50% to 75% of the width. On a
                // 1080px-wide view that is 540px to 810px.
                float minWidthLocation = 0.50f * this.View.Width;
                float maxWidthLocation = 0.75f * this.View.Width;
                SetFilterWidth(ViewModel.LocationFilterViewModel, (int)minWidthLocation, (int)maxWidthLocation, _filterListLocation);
            }

            // Set min width of Game filter list -> as it's aligned left
            if (e.PropertyName == nameof(ViewModel.GameFilterViewModel))
            {
                // The game and interval lists sit at the edges, so each may range from a quarter
                // of the width up to the full width.
                float minWidthCourseGame = 0.25f * this.View.Width;
                int maxWidthCourseGame = this.View.Width;
                SetFilterWidth(ViewModel.GameFilterViewModel, (int)minWidthCourseGame, maxWidthCourseGame, _filterListGame);
            }

            // Set min width of Interval filter list -> as it's aligned right
            if (e.PropertyName == nameof(ViewModel.IntervalFilterViewModel))
            {
                float minWidthInterval = 0.25f * this.View.Width;
                int maxWidthInterval = this.View.Width;
                SetFilterWidth(ViewModel.IntervalFilterViewModel, (int)minWidthInterval, maxWidthInterval, _filterListInterval);
            }
        }
        
        public override async void OnResume()
        {
            base.OnResume();
            // When no location filter exists yet, the leaderboard is fetched first. The three
            // notifications are then replayed so the filter widths are set even if no change event
            // fires after resuming.
            ViewModel.ViewAppearing();

            if (ViewModel.LocationFilterViewModel == null)
            {
                await ViewModel.FetchLeaderboardCommand.ExecuteAsync();
            }

            OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(ViewModel.LocationFilterViewModel)));
            OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(ViewModel.GameFilterViewModel)));
            OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(ViewModel.IntervalFilterViewModel)));
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<GamesLeaderboardsView, GamesLeaderboardsViewModel>();
            set.Bind(_title).To(vm => vm.Title);
            // The spinner follows IsLoading, and a pull gesture runs FetchLeaderboardCommand.
            set.Bind(_swipeToRefresh).For(v => v.Refreshing).To(vm => vm.IsLoading);
            set.Bind(_swipeToRefresh).For(v => v.RefreshCommand).To(vm => vm.FetchLeaderboardCommand);
            set.Bind(_playerImage).For(v => v.ImagePath).To(vm => vm.PlayerPictureUrl);
            set.Apply();
        }

        public class LeaderboardsAdapter : MvxRecyclerAdapter
        {
            public Color OddColor { get; set; }

            public Color EvenColor { get; set; }

            public LeaderboardsAdapter()
            {
            }

            public LeaderboardsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
            {
            }

            /// <summary>
            /// Used when the Android runtime recreates the managed wrapper for an existing Java
            /// object.
            /// </summary>
            public LeaderboardsAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                RecyclerView.ViewHolder holder = base.OnCreateViewHolder(parent, viewType);
                // The row layout must contain player_image. Its image cache and circular outline
                // are set once per holder, not on every bind.
                var playerImage = holder.ItemView.FindViewById<GlideImageView>(Resource.Id.player_image);
                playerImage.CacheType = AppCore.ImageLoading.GlideExtensions.CacheType.MemoryAndDisk;
                playerImage.AddOutlineProvider(new CircleOutlineProvider());
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                base.OnBindViewHolder(holder, position);
                // Holders are recycled, so the background is set on every bind. Position 0 takes
                // EvenColor, position 1 takes OddColor, and so on.
                if (position % 2 == 0)
                {
                    holder.ItemView.SetBackgroundColor(EvenColor);
                    return;
                }

                holder.ItemView.SetBackgroundColor(OddColor);
            }

            public override long GetItemId(int position)
            {
                if (GetItem(position) is GamesLeaderboardsItemViewModel item &&
                    Guid.TryParse(item.PlayerId, out Guid playerGuid))
                {
                    // Uses the last 8 bytes of the player's Guid as the id, so a row keeps its id
                    // when the list reorders. When the player id is not a Guid, the row falls back
                    // to its position.
                    return BitConverter.ToInt64(playerGuid.ToByteArray(), 8);
                }

                return position;
            }
        }
    }
}
