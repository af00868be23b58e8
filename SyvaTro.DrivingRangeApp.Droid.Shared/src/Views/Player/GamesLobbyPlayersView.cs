/*
 * Shows the players tab of the game lobby as a RecyclerView of editable player names, with
 * swipe-left removal and keyboard handling. The nested PlayersAdapter stores each row's position
 * in its name field's Tag and tracks the focused field in CurrentFocusedItem. The fragment reads
 * both to scroll the focused row back into view when the layout shrinks, and to drop focus when
 * the background is tapped. SwipeToDeleteCallback asks the view model's DeletePlayer command
 * whether a row may be swiped and runs it once the swipe completes. BouncingInterpolator drives
 * the slide animation played on the row at position 1.
 */
using System.Collections.Specialized;
using System;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Games.Lobby;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Resources;
using Android.Animation;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Lobby;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Player
{
    /// <summary>
    /// Gives the fragment a fixed Java class name.
    /// </summary>
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.views.player.GamesLobbyPlayersView")]
    public class GamesLobbyPlayersView : BaseFragment<GamesPlayerTabViewModel>, MvvmCross.Presenters.IMvxOverridePresentationAttribute
    {
        public bool IsStarted;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.GamesLobbyPlayers, container, false);
            SetShowDemoButtons(false);
            InitializeUi(view);

            return view;
        }

        public override void OnResume()
        {
            // Phones are forced to portrait and tablets to landscape; this is set before
            // base.OnResume.
            if (!Resources.GetBoolean(Resource.Boolean.isTablet))
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }
            else
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            }
            base.OnResume();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Hides the soft keyboard when the fragment leaves the foreground.
            Context.HideKeyboard(View);
        }

        /// <summary>
        /// Places this fragment as a tab in GamesLobbyView's tab layout and view pager, titled
        /// GamesPlayerTabText. It is not cached and not added to the back stack.
        /// </summary>
        public MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest request)
        {
            return new MvvmCross.Platforms.Android.Presenters.Attributes.MvxTabLayoutPresentationAttribute
            {
                FragmentHostViewType = typeof(GamesLobbyView),
                TabLayoutResourceId = Resource.Id.gameLobbyTabs,
                ViewPagerResourceId = Resource.Id.gameLobbyViewPager,
                Title = Strings.GamesPlayerTabText,
                IsCacheableFragment = false,
                AddToBackStack = false
            };
        }

        private void InitializeUi(View view)
        {
            var playersRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.players);

            // The adapter receives the fragment's binding context so row templates can bind. It
            // also gets the view model, which it reads for the profile nickname and the
            // DeletePlayer command.
            var adapter = new PlayersAdapter(Context, (IMvxAndroidBindingContext)BindingContext)
            {
                ViewModel = ViewModel
            };
            playersRecyclerView.Adapter = adapter;

            // The helper attaches the swipe callback to this list, so swipe gestures on rows reach
            // SwipeToDeleteCallback.
            var swipeToDeleteCallback = new SwipeToDeleteCallback(adapter);
            var itemTouchHelper = new ItemTouchHelper(swipeToDeleteCallback);
            itemTouchHelper.AttachToRecyclerView(playersRecyclerView);

            // After an Add to the items source, the list scrolls to the last index; with 4 players
            // that is position 3.
            adapter.OnItemAdd = () =>
            {
                playersRecyclerView.GetLayoutManager().SmoothScrollToPosition(playersRecyclerView, null, adapter.ItemsSource.Count() - 1);
            };

            // A tap on the fragment's root view clears name editing; a change in its layout bounds
            // may re-scroll the list.
            view.Click += OnViewClick;
            view.LayoutChange += OnViewLayoutChange;
        }

        /// <summary>
        /// Runs when the root view's bounds change. Only shrinking matters: if the height drops
        /// from 1800 to 1000, for example, the list scrolls to the position stored in the focused
        /// field's Tag. Nothing happens if no name field has focus.
        /// </summary>
        private void OnViewLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            var view = sender as View;
            if (view != null)
            {
                int oldHeight = e.OldBottom - e.OldTop;
                int height = e.Bottom - e.Top;
                if (oldHeight > height)
                {
                    var playerRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.players);
                    var playersManager = playerRecyclerView.GetLayoutManager();
                    var adapter = playerRecyclerView.Adapter as PlayersAdapter;

                    if (adapter.CurrentFocusedItem != null)
                    {
                        // The Tag holds the boxed row position written in OnBindViewHolder.
                        int idx = (int)adapter.CurrentFocusedItem.Tag;
                        playersManager.SmoothScrollToPosition(playerRecyclerView, null, idx);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing focus fires OnFocusChange, which fills a blank name and resets
        /// CurrentFocusedItem; the keyboard is hidden even if nothing had focus.
        /// </summary>
        private void OnViewClick(object sender, EventArgs e)
        {
            var view = sender as View;
            if (view != null)
            {
                var playerRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.players);
                var adapter = playerRecyclerView.Adapter as PlayersAdapter;
                if (adapter.CurrentFocusedItem != null)
                {
                    adapter.CurrentFocusedItem.ClearFocus();
                }
            }
            Context.HideKeyboard(View);
        }

        public override void OnDestroyView()
        {
            // Detaches the click handler while View is still available, before the base tears the
            // view down.
            View.Click -= OnViewClick;
            base.OnDestroyView();
        }

        #region recycler view stuff

        /// <summary>
        /// Binds the player rows and handles each row's name field: default names, focus tracking,
        /// keyboard actions and the intro animation.
        /// </summary>
        public class PlayersAdapter : MvxRecyclerAdapter
        {
            /// <summary>
            /// This constructor takes no binding context.
            /// </summary>
            public PlayersAdapter(Context context)
            {
                Context = context;
            }

            public PlayersAdapter(Context context, IMvxAndroidBindingContext bindingContext)
                : base(bindingContext)
            {
                Context = context;
            }

            /// <summary>
            /// Lets the Android runtime wrap an existing Java instance of this adapter.
            /// </summary>
            public PlayersAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            public GamesPlayerTabViewModel ViewModel { get; set; }
            public Action OnItemAdd { get; set; }
            public Context Context { get; }
            /// <summary>
            /// Set to the name field holding focus and cleared when that field loses focus; the
            /// fragment reads it to scroll and to clear focus.
            /// </summary>
            public EditText CurrentFocusedItem { get; private set; }

            /// <summary>
            /// The base update runs first, so when OnItemAdd fires the items source already
            /// contains the new item.
            /// </summary>
            protected override void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                base.OnItemsSourceCollectionChanged(sender, e);
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    OnItemAdd?.Invoke();
                }
            }

            /// <summary>
            /// Each bind tags the name field with its position and subscribes the focus and
            /// editor-action handlers. OnViewRecycled removes those handlers again. The row at
            /// position 1 plays the slide animation on its player-info part every time it is bound.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                base.OnBindViewHolder(holder, position);
                var playerName = holder.ItemView.FindViewById<EditText>(Resource.Id.etPlayerName);
                playerName.Tag = position;
                playerName.EditorAction += OnEditorAction;
                playerName.FocusChange += OnFocusChange;

                if (position == 1)
                {
                    var playerView = holder.ItemView.FindViewById(Resource.Id.llPlayerInfo);
                    SetAnimation(playerView);
                }
            }

            /// <summary>
            /// Runs both when a name field gains focus and when it loses it. A blank name is
            /// replaced by a default: row 0 gets the profile nickname if one is set, otherwise any
            /// row gets the localized player word plus its 1-based number in upper case. Tag 2, for
            /// example, becomes the upper-cased "&lt;Player&gt; 3". The text is then trimmed and
            /// CurrentFocusedItem updated.
            /// </summary>
            private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
            {
                var editText = sender as EditText;
                if (editText != null)
                {
                    int tag = (int)editText.Tag;
                    if (string.IsNullOrWhiteSpace(editText.Text))
                    {
                        editText.Text = (tag == 0 && !string.IsNullOrWhiteSpace(ViewModel?.ProfileService?.Profile?.Nickname))
                            ? ViewModel.ProfileService.Profile.Nickname
                            : string.Format("{0} {1}", Strings.Player, tag + 1).ToUpper();
                    }

                    editText.Text = editText.Text.SafeTrim();

                    if (e.HasFocus)
                    {
                        CurrentFocusedItem = editText;
                    }
                    else
                    {
                        CurrentFocusedItem = null;
                    }
                }
            }

            /// <summary>
            /// Done, or Next on the last row, ends editing. With 4 players, the last row has tag 3,
            /// which equals 4 - 1. These actions drop focus, hide the keyboard and mark the event
            /// handled. Any other action is left unhandled, so Next keeps moving focus to the next
            /// field.
            /// </summary>
            private void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
            {
                var editText = sender as EditText;
                if (editText == null)
                {
                    e.Handled = false;
                    return;
                }

                bool actionDone = (e.ActionId == Android.Views.InputMethods.ImeAction.Done);
                bool actionNextLast = (e.ActionId == Android.Views.InputMethods.ImeAction.Next) && ((int)editText.Tag == ItemsSource.Count() - 1);
                if (actionDone || actionNextLast)
                {
                    editText.ClearFocus();
                    editText.Context.HideKeyboard(editText);

                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }

            /// <summary>
            /// The parameter arrives as a Java.Lang.Object, so it is cast to a ViewHolder before
            /// its name field's handlers are detached.
            /// </summary>
            public override void OnViewRecycled(Java.Lang.Object holder)
            {
                base.OnViewRecycled(holder);

                var viewHolder = holder.JavaCast<RecyclerView.ViewHolder>();
                var playerName = viewHolder.ItemView.FindViewById<EditText>(Resource.Id.etPlayerName);
                playerName.EditorAction -= OnEditorAction;
                playerName.FocusChange -= OnFocusChange;

                viewHolder.ItemView?.Animation?.Cancel();
            }

            /// <summary>
            /// Converts 90 dp to pixels, giving 180 px at density 2. The view then moves 0 → -x → 0
            /// along translationX over 1200 ms, paced by BouncingInterpolator.
            /// </summary>
            private void SetAnimation(View view)
            {
                var resources = Context.Resources;
                float xValue = TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 90, resources.DisplayMetrics);

                var animationObject = ObjectAnimator.OfFloat(view, "translationX", 0f, -xValue, 0f);
                animationObject.SetInterpolator(new BouncingInterpolator());
                animationObject.SetDuration(1200);
                animationObject.Start();
            }
        }

        /// <summary>
        /// Maps animation progress with a symmetric fifth-power ease-in-out curve, so movement is
        /// slow at both ends and fast in the middle.
        /// </summary>
        public class BouncingInterpolator : Java.Lang.Object, ITimeInterpolator
        {
            public float GetInterpolation(float elapsedTimeRate)
            {
                return (GetPowInOut(elapsedTimeRate, 5));
            }

            /// <summary>
            /// The input is doubled. The first half returns 0.5·(2t)^5 and the second half 1 −
            /// 0.5·(2 − 2t)^5. For example, t = 0.25 gives 0.015625, t = 0.5 gives 0.5 and t = 0.75
            /// gives 0.984375, so 0 maps to 0 and 1 to 1.
            /// </summary>
            private float GetPowInOut(float elapsedTimeRate, double pow)
            {
                elapsedTimeRate = elapsedTimeRate * 2;
                if (elapsedTimeRate < 1)
                {
                    return (float)(.5f * Math.Pow(elapsedTimeRate, pow));
                }
                return (float)(1f - .5f * Math.Abs(Math.Pow(2 - elapsedTimeRate, pow)));
            }
        }

        /// <summary>
        /// Lets rows be swiped left to remove a player, moving only the row's player-info part.
        /// </summary>
        public class SwipeToDeleteCallback : ItemTouchHelper.SimpleCallback
        {
            private readonly PlayersAdapter _adapter;

            public SwipeToDeleteCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public SwipeToDeleteCallback(int dragDirs, int swipeDirs) : base(dragDirs, swipeDirs)
            {
            }

            /// <summary>
            /// Dragging is disabled (0) and only a left swipe is allowed.
            /// </summary>
            public SwipeToDeleteCallback(PlayersAdapter adapter) : base(0, ItemTouchHelper.Left)
            {
                _adapter = adapter;
            }

            /// <summary>
            /// Rows are never reordered.
            /// </summary>
            public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
            {
                return false;
            }

            /// <summary>
            /// CanExecute is checked again before running, since the command's state may have
            /// changed after the swipe began.
            /// </summary>
            public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
            {
                var playerId = GetPlayerId(viewHolder);
                if (_adapter.ViewModel.DeletePlayer.CanExecute(playerId))
                {
                    _adapter.ViewModel.DeletePlayer.Execute(playerId);
                }
            }

            /// <summary>
            /// Rows whose player cannot be deleted report no movement flags, so they cannot be
            /// swiped at all.
            /// </summary>
            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                var playerId = GetPlayerId(viewHolder);
                if (!_adapter.ViewModel.DeletePlayer.CanExecute(playerId))
                {
                    return MakeMovementFlags(0, 0);
                }
                return base.GetMovementFlags(recyclerView, viewHolder);
            }

            /// <summary>
            /// Position 0 and the -1 "no position" both return an empty id instead of reading the
            /// items source. Whether such a row can be swiped is then up to DeletePlayer.CanExecute
            /// for an empty string.
            /// </summary>
            private string GetPlayerId(RecyclerView.ViewHolder viewHolder)
            {
                int position = viewHolder.AdapterPosition;
                if (position > 0)
                {
                    return (_adapter.ItemsSource.ElementAt(position) as LobbyPlayer).PlayerId;
                }
                return string.Empty;
            }

            /// <summary>
            /// Drawing, clearing and draw-over go to the inner llPlayerInfo view rather than the
            /// whole item, so only that part slides during a swipe.
            /// </summary>
            public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                var playerView = viewHolder.ItemView.FindViewById(Resource.Id.llPlayerInfo);
                DefaultUIUtil.OnDraw(c, recyclerView, playerView, dX, dY, actionState, isCurrentlyActive);
            }

            public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                var playerView = viewHolder.ItemView.FindViewById(Resource.Id.llPlayerInfo);
                DefaultUIUtil.ClearView(playerView);
            }

            public override void OnChildDrawOver(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
                var playerView = viewHolder.ItemView.FindViewById(Resource.Id.llPlayerInfo);
                DefaultUIUtil.OnDrawOver(c, recyclerView, playerView, dX, dY, actionState, isCurrentlyActive);
            }

            /// <summary>
            /// Multiplies the default fling speed by 6.66, so a row is dismissed by a fling only if
            /// it is much faster.
            /// </summary>
            public override float GetSwipeEscapeVelocity(float defaultValue)
            {
                return base.GetSwipeEscapeVelocity(defaultValue) * 6.66f;
            }

            /// <summary>
            /// A row counts as swiped only after moving 70% of its width.
            /// </summary>
            public override float GetSwipeThreshold(RecyclerView.ViewHolder viewHolder)
            {
                return 0.7f;
            }
        }
        #endregion
    }
}
