/*
 * Base fragment for the Android game screen. It inflates the GameFlow layout and builds one Skia
 * course view for each game model, plus a leaderboard. On phones and tablet portrait the
 * leaderboard is the last page of a swipeable pager; on other tablets it sits in its own container
 * beside the pager. The view model's MainLane timeline drives the overlays: its started, updated
 * and ended events are moved to the UI thread and routed to virtual handlers that show or animate
 * the round card, the next-player card, the scorecard and the leaderboard. Bound view-type and
 * menu-type properties keep the pager page, the paused Skia views and the menu states in step.
 * InitializeUi must run before the bindings are built, and leaving the screen mid-game starts a
 * foreground service that is stopped again on resume or when the game ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Extensions.EventTimeline.Lanes;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;
using SyvaTro.AppCore.Extensions.ViewModels;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.ImageLoading.Glide;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Debugging;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using Android.Graphics;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;
using SyvaTro.DrivingRangeApp.Drivers;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.GameModels;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.Models.Overlays;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Targets;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.Games.Mobile;
using SyvaTro.DrivingRangeApp.Views.Bases;
using SyvaTro.DrivingRangeApp.Constants;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using Com.Airbnb.Lottie;
using Google.Android.Material.FloatingActionButton;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game.Views;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using static AndroidX.ViewPager.Widget.ViewPager;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game {
    /// <summary>
    /// Subclasses supply the scorecard content through InitializeScorecardContentUi and may
    /// override the virtual timeline handlers. TBase must be a GameBaseViewModel, whose MainLane,
    /// GameModels and selection properties this class binds to.
    /// </summary>
    public abstract class GameBaseView<TBase> : BaseActivityFlowFragment<TBase>, IViewWithMenuItems
        where TBase : GameBaseViewModel {
        #region Private variables
        /// <summary>
        /// Filled by AddAnimations with LavAnimationPoints once for each entry of _animations, so
        /// with four entries it holds four references to the same view. GetAnimationView indexes it
        /// by score level, and HideScoreCard resets every entry.
        /// </summary>
        private readonly List<LottieAnimationView> _animationList = new List<LottieAnimationView>();
        /// <summary>
        /// Single-slot gate, so calls to FitMenuItems made on repeated resumes run one at a time.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// The leaderboard's pager item. On phones it is also a pager page; on tablets its view
        /// lives in FlLeaderboardViewContainer instead.
        /// </summary>
        protected FlowViewItem _leaderBoardItem;
        private PlayerRatingView _currentPlayerView;
        private DebugMenuAdapter _debugMenuAdapter;
        private GestureDetector _doubleTapGestureDetector;
        private readonly string[] _animations = new[] {
            "shootingstars", "shootingstars", "shootingstars", "shootingstars"
        };
        #endregion
        #region Protected vars
        /// <summary>
        /// Filled by CreateSkiaViews in GameModels order. SetupPrivateBindings relies on that order
        /// to bind the i-th view to GameModels[i]. Each view is disposed in OnDestroyView before
        /// the list is set to null.
        /// </summary>
        protected List<GameSkiaView> GameSkiaViews { get; private set; } = new List<GameSkiaView>();
        #endregion
        #region View elements
        private FrameLayout _statsItemOne;
        private TextView _tvStatOne;
        protected FrameLayout _statsItemTwo;
        private TextView _tvStatTwo;
        private ITimelineLane _mainLane;
        private Color _defaultGrayColor;
        protected ConstraintLayout CLGameFlow;
        private TextView _tvRoundIndicator;
        private TextView _tvRound;
        private TextView _tvNextPlayerIndicator;
        private LinearLayout _llLeaderboardContainer;
        protected LinearLayout llTargetOverviewContainer;
        private LinearLayout _llScorecardPlayerContainer;
        protected ConstraintLayout ClGameFlowContainer;
        private ConstraintLayout _flRoundDisplay;
        private TextView _tvGameInfoRules;
        private LinearLayout _llMenuItemHome;
        private LinearLayout _llMenuItemSelectView;
        private LinearLayout _llMenuItemInfo;
        protected FrameLayout flGameInfoContainer;
        #endregion
        protected List<MenuItem> MenuItems;
        protected ConstraintLayout ClViewSelectionMenuView;
        protected MenuItem MiGameInfo;
        protected MenuItem MiSelectViewType;
        protected MenuItem MiHome;
        protected TextView TvChangeView;
        protected List<GameViewSelectionMenuItem> GameViewSelectionItems;
        protected LinearLayout LlChangeViewContainer;
        protected Color ActivePlayerColor;
        protected LeaderboardView lbPhoneLeaderboardView;
        private LinearLayout _llPhoneLeaderBoardAfterTurnContainer;
        private TextView _tvPhoneRoundNumber;
        private ConstraintLayout _clNewPlayerIndicatorContainer;
        private RoundedCornersView _newPlayerBackground;
        private TextView _tvStartHitting;
        private GameRenderingType _selectedViewType;
        /// <summary>
        /// Pager items: one per game model, with the leaderboard added as the last item on phones
        /// and tablet portrait.
        /// </summary>
        private List<FlowViewItem> _flowViewItems;
        private MenuType _selectedMenuType;
        private EdgeToEdgeViewPager _viewPager;
        private GamePagerAdapter _viewPagerAdapter;
        private View _pagerDot0;
        private View _pagerDot1;
        private View _pagerDot2;
        /// <summary>
        /// Index of the page whose dot is highlighted. OnViewTypeSelected compares against it to
        /// skip page changes that are already in place.
        /// </summary>
        private int _pageSelectedIndex;

        public override View OnCreateView(LayoutInflater inflater
            , ViewGroup container
            , Bundle savedInstanceState) {
            base.OnCreateView(inflater, container, savedInstanceState);

            Activity.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Black));

            var view = this.BindingInflate(Resource.Layout.GameFlow, container, false);
            // Follows the isTablet resource, so IsPhone is true whenever that resource is false,
            // whatever the current orientation.
            ViewModel.IsPhone = !Resources.GetBoolean(Resource.Boolean.isTablet);
            // The view model calls this when the game ends, which stops any foreground service
            // started in OnPause.
            ViewModel.EndGameCallback = OnEndGame;

            if (Activity is ActivityFlowHostView activity) {
                _debugMenuAdapter = activity.DebugMenuAdapter;
            }

            // Must come before the binding set, because the bindings target views, menu items and
            // GameSkiaViews that only exist once InitializeUi has run.
            InitializeUi(view);
            var set = this.CreateBindingSet<GameBaseView<TBase>, TBase>();
            SetupPrivateBindings(set);
            // Base bindings are added first and subclass bindings second; all of them take effect
            // together at Apply.
            SetupBindings(set);
            set.Apply();
            // Detached again in OnDestroyView. Subclasses react to changes through the virtual
            // ViewModel_PropertyChanged.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            return view;
        }

        private void OnEndGame() {
            StopService();
        }

        private void StopService() {
            // Does nothing unless the foreground service is running, so AttachUIEvents is called
            // only when a running service was actually stopped.
            if (Context != null && ActivityForegroundService.IsRunning) {
                var intent = new Intent(Context, typeof(ActivityForegroundService));
                Context.StopService(intent);
                ViewModel?.AttachUIEvents();
            }
        }

        public override void OnResumeInitially() {
            base.OnResumeInitially();

            // Startup timeline events run only once the game model exists. With no CurrentGame
            // this returns quietly, whereas OnResume pops to the root view in that case.
            if (ViewModel != null) {
                // if gameexchange model from server is not ready yet return
                if (ViewModel.CurrentGame == null) {
                    return;
                }

                ViewModel?.RunStartupTimelineEvents();
            }
        }

        /// <summary>
        /// async void because it overrides a lifecycle method. The caller cannot observe exceptions
        /// thrown after the first await.
        /// </summary>
        public override async void OnResume() {
            base.OnResume();

            if (ViewModel != null) {
                if (ViewModel.CurrentGame == null) {
                    // With no game to show, the navigation stack is popped to its root view, and
                    // none of the menu or view-type refresh below runs.
                    await ViewModel.NavigationService.ChangePresentation(new MvxPopToRootPresentationHint()).ConfigureAwait(true);
                    return;
                }

                // A game that ended while the fragment was away shows its results as soon as the
                // fragment resumes.
                if (ViewModel.GameOverInfo != null) {
                    ViewModel.ShowGameResults.Execute();
                }

                // Stops the service started in OnPause. StopService checks IsRunning again itself.
                if (ActivityForegroundService.IsRunning) {
                    StopService();
                }
            }

            // Re-applies the bound view type and menu state to the resumed views, then sizes the
            // menu labels, which happens at most once because of HasResizedMenuItems.
            OnViewTypeSelected();
            OnMenuTypeSelected();
            await FitMenuItems();
        }

        public override void OnStart() {
            base.OnStart();
            // isStarted lets the attach-time UI setup run only on an OnStart while the flag is
            // false; later starts skip it.
            if (isStarted) {
                return;
            }

            UpdateUiOnFragmentAttached(View);
            isStarted = true;
        }

        protected virtual void OnStarted() {
            ViewModel.UpdateAvailableViews(!IsTabletPortraitOrPhone);
        }

        public override void OnPause() {
            base.OnPause();
            // Every Skia scroll view is paused when the fragment pauses. OnViewTypeSelected,
            // called from OnResume, resumes the one that matches the selected view.
            foreach (GameSkiaView skiaView in GameSkiaViews) {
                skiaView.SkiaScrollView.OnPause();
            }

            // A foreground service is started only for a game that exists, has started and is not
            // finished, while a Context is attached and no service is already running. In every
            // other case leaving the screen starts nothing.
            if (ViewModel?.CurrentGame == null || !ViewModel.CurrentGame.IsStarted || ViewModel.CurrentGame.GameFinished || Context == null || ActivityForegroundService.IsRunning) {
                return;
            }

            var intent = new Intent(Context, typeof(ActivityForegroundService));
            // From API 26 (BuildVersionCodes.O), a service started as the app leaves the
            // foreground must be started with StartForegroundService. Older versions use
            // StartService.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) {
                Context.StartForegroundService(intent);
            }
            else {
                Context.StartService(intent);
            }
        }

        public override void OnDestroyView() {
            // Every handler attached in InitializeUi, in the pager setup and in the MainLane
            // setter is detached here before the views are released. This keeps lane events and
            // touches from reaching a destroyed fragment.
            if (_viewPager != null)
                _viewPager.ScrollChange -= OnViewPagerScrollChange;

            if (ViewModel != null) {
                ViewModel.EndGameCallback = null;
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            if (MiHome != null) {
                MiHome.Touch -= MiHome_Touch;
            }

            if (_llMenuItemInfo != null) {
                _llMenuItemInfo.Click -= MenuGameInfoClick;
            }

            if (_llMenuItemSelectView != null) {
                _llMenuItemSelectView.Click -= MenuViewSelectionClick;
            }


            if (_llMenuItemHome != null) {
                _llMenuItemHome.Touch -= MiHome_Touch;
            }

            _doubleTapGestureDetector?.Dispose();

            if (_mainLane != null) {
                _mainLane.EventStarted -= OnMainLaneOnEventStarted;
                _mainLane.EventUpdated -= OnMainLaneOnEventUpdated;
                _mainLane.EventEnded -= OnMainLaneOnEventEnded;
            }

            // Only the tablet setup registers this touch forwarder and stores the leaderboard in
            // fvpiLeaderboard. On phones that property stays null, and the chain of checks covers
            // that case.
            if (fvpiLeaderboard != null && fvpiLeaderboard.CachedView != null && fvpiLeaderboard.CachedView is LeaderboardView leaderboardView && leaderboardView.SvLeaderboardViewContainer != null) {
                leaderboardView.SvLeaderboardViewContainer.Touch -= SvLeaderboardViewContainer_Touch;
            }

            // Each Skia view is disposed before the reference to the list is dropped.
            foreach (GameSkiaView skiaView in GameSkiaViews) {
                skiaView.Dispose();
            }

            // Removes items from the end, so the remaining items never shift index. The list the
            // pager adapter shares is emptied rather than replaced.
            for (int i = _flowViewItems.Count - 1; i > -1; i--) {
                _flowViewItems.RemoveAt(i);
            }

            GameSkiaViews = null;

            // The base call runs last, so every field used above is still set while it is being
            // cleaned up.
            base.OnDestroyView();
        }

        public override bool OnBackButtonPressed() {
            // Back never pops the fragment directly. It asks the view model to confirm quitting
            // and returns true to mark the press as handled.
            ViewModel.QuitGameConfirmationCommand.Execute();
            return true;
        }

        /// <summary>
        /// MvvmCross sets this property to null when the bindings are cleared, which runs the
        /// setter's detach path for the current lane.
        /// </summary>
        [MvxSetToNullAfterBinding]
        public ITimelineLane MainLane {
            get => _mainLane;
            set {
                // Handlers are detached from the previous lane before the new lane is stored, so
                // swapping lanes never leaves duplicate subscriptions. Assigning null only
                // detaches.
                if (_mainLane != null) {
                    _mainLane.EventStarted -= OnMainLaneOnEventStarted;
                    _mainLane.EventUpdated -= OnMainLaneOnEventUpdated;
                    _mainLane.EventEnded -= OnMainLaneOnEventEnded;
                }

                _mainLane = value;

                if (_mainLane == null) {
                    return;
                }

                _mainLane.EventStarted += OnMainLaneOnEventStarted;
                _mainLane.EventUpdated += OnMainLaneOnEventUpdated;
                _mainLane.EventEnded += OnMainLaneOnEventEnded;
            }
        }

        /// <summary>
        /// Lane events can arrive off the UI thread. They are dropped if the activity is dead or
        /// the fragment is not added; otherwise the handler switches to the UI thread and routes by
        /// event type. Event types with no case are ignored.
        /// </summary>
        private void OnMainLaneOnEventStarted(object sender, TimelineEventArgs e) {
            if (Activity.IsActivityDead()) {
                return;
            }
            
            if (!IsAdded) {
                return;
            }

            Activity.RunOnUiThread(() => {
                switch (e.TimelineEvent) {
                    case ShotIndicatorTimelineEvent shot:
                        OnShotIndicatorTimelineEventStarted(shot);
                        break;
                    case LeaderBoardUpdateTimelineEvent leaderBoard:
                        OnLeaderBoardUpdateTimelineEventStarted(leaderBoard);
                        break;
                    case ScoreCardTimelineEvent scorecard:
                        OnScoreCardTimelineEventStarted(scorecard);
                        break;
                    case NextRoundTimelineEvent nextRound:
                        OnNextRoundTimelineEventStarted(nextRound);
                        break;
                    case NextPlayerTimelineEvent nextPlayer:
                        OnNextPlayerTimelineEventStarted(nextPlayer);
                        break;
                    case LeaderBoardOverlayTimelineEvent leaderBoardOverlay:
                        OnLeaderBoardOverlayTimelineEventStarted(leaderBoardOverlay);
                        break;
                    case DistanceCounterUpdateTimelineEvent distanceCounterOverlay:
                        OnDistanceCounterUpdateTimelineEventStarted(distanceCounterOverlay);
                        break;
                }
            });
        }

        /// <summary>
        /// Only trajectory updates are forwarded. The base handler for them is empty, so subclasses
        /// decide what an update draws.
        /// </summary>
        protected virtual void OnMainLaneOnEventUpdated(object sender, TimelineEventArgs e) {
            Activity.RunOnUiThread(() => {
                switch (e.TimelineEvent) {
                    case TrajectoryTimelineEvent trajectory:
                        OnTrajectoryTimelineEventUpdated(trajectory);
                        break;
                }
            });
        }

        protected virtual void OnTrajectoryTimelineEventUpdated(TrajectoryTimelineEvent tEvent) {
            
        }

        protected virtual void OnMainLaneOnEventEnded(object sender, TimelineEventArgs e) {
            // End notifications are handled only for BlockTimelineEvent instances; any other ended
            // event is ignored. Each matching case runs its end handler on the UI thread.
            if (e.TimelineEvent is BlockTimelineEvent blockTimelineEvent) {
                Activity.RunOnUiThread(() => {
                    switch (blockTimelineEvent) {
                        case ScoreCardTimelineEvent scorecard:
                            OnScoreCardTimelineEventEnded(scorecard);
                            break;
                        case NextRoundTimelineEvent nextRound:
                            OnNextRoundTimelineEventEnded(nextRound);
                            break;
                        case NextPlayerTimelineEvent nextPlayer:
                            OnNextPlayerTimelineEventEnded(nextPlayer);
                            break;
                        case LeaderBoardOverlayTimelineEvent leaderBoardOverlay:
                            OnLeaderBoardOverlayTimelineEventEnded(leaderBoardOverlay);
                            break;
                        case TrajectoryTimelineEvent trajectory:
                            OnTrajectoryTimelineEventEnded(trajectory);
                            break;
                    }
                });
            }
        }

        protected virtual void OnTrajectoryTimelineEventEnded(TrajectoryTimelineEvent ttEvent) {
            
        }

        protected virtual void OnDistanceCounterUpdateTimelineEventStarted(DistanceCounterUpdateTimelineEvent dcEvent) {
            
        }

        protected virtual void OnScoreCardTimelineEventStarted(ScoreCardTimelineEvent scEvent) {
            ShowScoreCard(scEvent);

            if (scEvent.StartAnimation != null) {
                // Alpha is set to 0 before the start animation runs, so the card is not shown
                // fully opaque first. The animation is started but not awaited.
                ScorecardContainer.Alpha = 0;
                ScorecardContainer.AnimateAsync(scEvent.StartAnimation);
            }
            else {
                ScorecardContainer.Alpha = 1;
            }
        }

        protected virtual void OnScoreCardTimelineEventEnded(ScoreCardTimelineEvent scEvent) {
            if (scEvent.EndAnimation != null) {
                // The continuation of AnimateAsync is not guaranteed to run on the UI thread, so
                // hiding the card happens inside RunOnUiThread after the end animation completes.
                ScorecardContainer.AnimateAsync(scEvent.EndAnimation).ContinueWith(t => {
                    Activity.RunOnUiThread(() => {
                        HideScoreCard();
                        ScorecardContainer.Visibility = ViewStates.Gone;
                        // On tablets in landscape, the leaderboard overlay that ShowScoreCard hid
                        // is shown again once the scorecard is gone.
                        if (!IsTabletPortraitOrPhone) lbPhoneLeaderboardView.Visibility = ViewStates.Visible;
                    });
                });
            }
            else {
                HideScoreCard();
                ScorecardContainer.Visibility = ViewStates.Gone;
                if (!IsTabletPortraitOrPhone) lbPhoneLeaderboardView.Visibility = ViewStates.Visible;
            }
        }

        protected virtual void ShowScoreCard(ScoreCardTimelineEvent scEvent) {
            // Phones and tablet portrait leave the overlay as it is; only other tablets hide it
            // while the scorecard is up.
            if (IsTabletPortraitOrPhone) return;
            lbPhoneLeaderboardView.Visibility = ViewStates.Gone;
        }

        protected virtual void HideScoreCard() {
            // Each registered animation is stopped, rewound to progress 0 and hidden, so the next
            // score popup starts from the beginning.
            foreach (LottieAnimationView animationView in _animationList) {
                animationView.PauseAnimation();
                animationView.Progress = 0;
                animationView.Visibility = ViewStates.Gone;
            }
        }

        protected virtual void OnShotIndicatorTimelineEventStarted(ShotIndicatorTimelineEvent evt) {
            // Returns early until the phone-layout player view exists and the game template is
            // known, because the shot indicators need the template's GameType.
            if (_currentPlayerView == null || ViewModel?.CurrentGame?.Template == null || evt == null) {
                return;
            }

            _currentPlayerView.ScoreUnit = ViewModel.CurrentScoreUnit;
            _currentPlayerView.UpdateShotIndicators(evt.FormattedScores, 
                evt.RoundNumber,
                ViewModel.CurrentGame.Template.GameType);
        }

        protected virtual void OnLeaderBoardUpdateTimelineEventStarted(LeaderBoardUpdateTimelineEvent evt) {
            // The same leaderboard items feed both the main list and the phone overlay list. The
            // phone method returns at once on other layouts.
            UpdateLeaderboardPlayersView(evt.LeaderBoardItems);
            UpdatePhoneLeaderboardPlayersView(evt.LeaderBoardItems);
        }

        protected virtual void OnNextRoundTimelineEventStarted(NextRoundTimelineEvent nrEvent) {
            // Starts transparent only when an animation will bring it in; without one it is shown
            // at full opacity straight away.
            _flRoundDisplay.Alpha = nrEvent.StartAnimation != null ? 0 : 1;
            _tvRoundIndicator.Text = nrEvent.Text;
            _flRoundDisplay.Visibility = ViewStates.Visible;

            if (nrEvent.StartAnimation != null) {
                _flRoundDisplay.AnimateAsync(nrEvent.StartAnimation);
            }
        }

        protected virtual void OnNextRoundTimelineEventEnded(NextRoundTimelineEvent nrEvent) {
            if (nrEvent.EndAnimation != null) {
                _flRoundDisplay.AnimateAsync(nrEvent.EndAnimation).ContinueWith(t => {
                    Activity?.RunOnUiThread(() => {
                        _flRoundDisplay.Visibility = ViewStates.Gone;
                    });
                });
            }
            else {
                // Without an end animation, the round card is only faded to alpha 0 and stays
                // Visible. The next round start sets its alpha again.
                _flRoundDisplay.Alpha = 0;
            }
        }

        protected virtual void OnNextPlayerTimelineEventStarted(NextPlayerTimelineEvent npEvent) {
            _clNewPlayerIndicatorContainer.Alpha = npEvent.StartAnimation != null ? 0 : 1;
            _tvNextPlayerIndicator.Text = npEvent.PlayerName;
            // The player's colour goes both to the name card and, on phones and tablet portrait,
            // to the current-player rating view.
            _newPlayerBackground.BackgroundColor = npEvent.PlayerColor.ToAndroidColor();
            _clNewPlayerIndicatorContainer.Visibility = ViewStates.Visible;

            if (_currentPlayerView != null) {
                _currentPlayerView.BackgroundColor = npEvent.PlayerColor.ToAndroidColor();
                _currentPlayerView.PlayerName = npEvent.PlayerName;
                _currentPlayerView.SetProperties();
            }

            if (npEvent.StartAnimation != null) {
                _clNewPlayerIndicatorContainer.AnimateAsync(npEvent.StartAnimation);
            }

            // The view model's trajectories are cleared each time a new player's turn starts.
            ViewModel.ClearModelTrajectories();
        }

        protected virtual void OnNextPlayerTimelineEventEnded(NextPlayerTimelineEvent npEvent) {
            // Only the animated path hides the card. With no EndAnimation this handler does
            // nothing.
            if (npEvent.EndAnimation != null) {
                _clNewPlayerIndicatorContainer.AnimateAsync(npEvent.EndAnimation).ContinueWith(t => {
                    Activity.RunOnUiThread(() => {
                        _clNewPlayerIndicatorContainer.Visibility = ViewStates.Gone;
                    });
                });
            }
        }

        protected virtual void OnLeaderBoardOverlayTimelineEventStarted(LeaderBoardOverlayTimelineEvent loEvent) {
            // Both paths make the overlay Visible; with a start animation it begins at alpha 0.
            if (loEvent.StartAnimation != null) {
                lbPhoneLeaderboardView.Alpha = 0;
                lbPhoneLeaderboardView.Visibility = ViewStates.Visible;
                lbPhoneLeaderboardView.AnimateAsync(loEvent.StartAnimation);
            }
            else {
                lbPhoneLeaderboardView.Alpha = 1;
                lbPhoneLeaderboardView.Visibility = ViewStates.Visible;
            }
        }

        protected virtual void OnLeaderBoardOverlayTimelineEventEnded(LeaderBoardOverlayTimelineEvent loEvent) {
            if (loEvent.EndAnimation != null) {
                lbPhoneLeaderboardView.AnimateAsync(loEvent.EndAnimation).ContinueWith(t => {
                    Activity.RunOnUiThread(() => {
                        lbPhoneLeaderboardView.Visibility = ViewStates.Gone;
                    });
                });
            }
            else {
                lbPhoneLeaderboardView.Alpha = 0;
                lbPhoneLeaderboardView.Visibility = ViewStates.Gone;
            }
        }

        protected ViewStub VsScorecardContent { get; set; }

        protected LinearLayout FlPointIndicatorBackground { get; set; }

        /// <summary>
        /// Set once in InitializeUi. Subclasses can read it, but only this class assigns it.
        /// </summary>
        protected ConstraintLayout ScorecardContainer { get; private set; }
        protected ConstraintLayout clTargetOverViewHeader { get; private set; }
        protected FrameLayout _flCurrentPlayerContainer { get; private set; }
        protected LinearLayout llGameInfoLayout { get; private set; }
        protected FrameLayout FlLeaderboardViewContainer { get; private set; }
        /// <summary>
        /// Set only by the tablet setup. On phones the leaderboard item is a local variable and
        /// this stays null.
        /// </summary>
        protected FlowViewItem fvpiLeaderboard { get; private set; }
        protected LottieAnimationView LavAnimationPoints { get; private set; }
        protected View ScorecardContent { get; set; }
        /// <summary>
        /// Guards CalculateAndUpdateFontSizes so the stat tiles are resized only once.
        /// </summary>
        private bool _hasUpdatedFontSizes { get; set; }

        protected LinearLayout _llShotInfoOne { get; set; }
        protected LinearLayout _llShotInfoTwo { get; set; }

        public bool HasResizedMenuItems { get; set; }
        public string NearestTargetPointLabel { get; set; }

        /// <summary>
        /// Bound from the view model. Each write moves the pager and pauses or resumes the Skia
        /// views first, then refreshes the menu. OnViewTypeSelected reads
        /// ViewModel.SelectedViewType, not this field.
        /// </summary>
        public GameRenderingType SelectedViewType {
            get => _selectedViewType;
            set {
                _selectedViewType = value;
                OnViewTypeSelected();
                OnMenuTypeSelected();
            }
        }

        /// <summary>
        /// Bound from the view model. A view-selection item click also writes Closed here, which
        /// refreshes the menu at once.
        /// </summary>
        public MenuType SelectedMenuType {
            get => _selectedMenuType;
            set {
                _selectedMenuType = value;
                OnMenuTypeSelected();
            }
        }

        /// <summary>
        /// Runs from the first OnStart, after InitializeUi has found the views it relies on, such
        /// as the round indicator and the current-player container.
        /// </summary>
        protected virtual void UpdateUiOnFragmentAttached(View view) {
            var titleFont = TypefaceHelper.TitleFont(Activity.Assets);


            _clNewPlayerIndicatorContainer = view.FindViewById<ConstraintLayout>(Resource.Id.clNewPlayerIndicatorContainer);
            _clNewPlayerIndicatorContainer.SetTestIdentifier("Game_NameCardId");
            _clNewPlayerIndicatorContainer?.SetZ(1);
            _tvNextPlayerIndicator = view.FindViewById<TextView>(Resource.Id.tvNextPlayerIndicator);
            _newPlayerBackground = view.FindViewById<RoundedCornersView>(Resource.Id.rcvPlayerColor);
            _tvStartHitting = view.FindViewById<TextView>(Resource.Id.tvStartHitting);

            if (IsTabletPortraitOrPhone) {

                _tvPhoneRoundNumber.Typeface = titleFont;

                if (ViewModel.ActivePlayer != null) {

                    var scores = ViewModel.ActivePlayer.ScoreItems;
                    // Shots taken in the current round, counted in groups of three. For example, 7
                    // scores give 7 % 3 = 1, 3 scores give 0, and 2 scores (below 3) give 2.
                    int playCount = scores.Count >= 3 ? scores.Count % 3 : scores.Count;

                    // The active player's rating card is built only on phones and tablet portrait.
                    // It replaces whatever the container held, and shot-indicator and next-player
                    // events update it later.
                    _currentPlayerView = new PlayerRatingView(RequireContext(), false, true) {
                        PlayerId = ViewModel.ActivePlayer.PlayerId,
                        BackgroundColor = UIHelpers.SystemColorToAndroidColor(ViewModel.ActivePlayer.Color),
                        Rank = string.Empty,
                        PlayerName = ViewModel.ActivePlayer.Name,
                        ShotsPerRound = ViewModel.CurrentGame.StrokesPerRound,
                        ShotsTakenCurrentRound = playCount,
                        ShowFlag = false,
                        IsDouble = false,
                        GameName = ViewModel.GameName,
                        PlayerScores = scores,
                        CurrentRound = ViewModel.CurrentRound,
                        ScoreUnit = ViewModel.CurrentScoreUnit
                    };

                    _flCurrentPlayerContainer.RemoveAllViews();
                    _flCurrentPlayerContainer.AddView(_currentPlayerView);
                }
            }

            // Also called at the end of InitializeUi. The base version only makes the docked
            // leaderboard fully opaque.
            OnShowUpdatedLeaderBoard();

            _tvRoundIndicator.Typeface = titleFont;
            if (_tvRound != null) {
                _tvRound.Typeface = titleFont;
            }

            _tvStartHitting.Text = Strings.GamesStartHittingText;
        }

        protected virtual void InitializeUi(View view) {
            // Non-home menu circles use this colour, and SetMenuItemColor re-applies it on every
            // menu change.
            _defaultGrayColor = new Color(ContextCompat.GetColor(Activity, Resource.Color.almost_black));
            CLGameFlow = view.FindViewById<ConstraintLayout>(Resource.Id.clGameFlow);
            ClGameFlowContainer = view.FindViewById<ConstraintLayout>(Resource.Id.clGameFlowContainer);
            _flRoundDisplay = view.FindViewById<ConstraintLayout>(Resource.Id.flRoundDisplay);
            _flRoundDisplay.SetTestIdentifier("Game_RoundCardId");
            _flRoundDisplay?.SetZ(1);
            _tvRoundIndicator = view.FindViewById<TextView>(Resource.Id.tvRoundIndicator);
            _flCurrentPlayerContainer = view.FindViewById<FrameLayout>(Resource.Id.flCurrentPlayerContainer);
            _flCurrentPlayerContainer?.SetZ(1);

            // Menu rows are looked up under the flow container. Each MenuItem wraps one row's
            // circle and label and reads its text from the view model when it is built.
            _llMenuItemHome = ClGameFlowContainer.FindViewById<LinearLayout>(Resource.Id.llMenuItemHome);
            _llMenuItemSelectView = ClGameFlowContainer.FindViewById<LinearLayout>(Resource.Id.llMenuItemSelectView);
            _llMenuItemInfo = ClGameFlowContainer.FindViewById<LinearLayout>(Resource.Id.llMenuItemGameInfo);

            var changeViewCircleView = _llMenuItemSelectView.FindViewById<AppCore.UiComponents.QuavitoCircleView>(Resource.Id.cvMenuItemSelectView);
            var mtvChangeView = _llMenuItemSelectView.FindViewById<TextView>(Resource.Id.tvMenuItemSelectView);
            MiSelectViewType = new MenuItem(Activity, MenuType.Selection, changeViewCircleView, CLGameFlow, mtvChangeView, ViewModel.ViewText, Resource.Drawable.ic_change_view, _defaultGrayColor);

            var homeCircleView = _llMenuItemHome.FindViewById<AppCore.UiComponents.QuavitoCircleView>(Resource.Id.cvMenuItemHome);
            var mtvHome = _llMenuItemHome.FindViewById<TextView>(Resource.Id.tvMenuItemHome);
            MiHome = new MenuItem(Activity, MenuType.Home, homeCircleView, CLGameFlow, mtvHome, ViewModel.HomeText, Resource.Drawable.ic_home, Color.White);

            var infoCircleView = _llMenuItemInfo.FindViewById<AppCore.UiComponents.QuavitoCircleView>(Resource.Id.cvMenuItemGameRules);
            var mtvInfo = _llMenuItemInfo.FindViewById<TextView>(Resource.Id.tvMenuItemRulesTitle);
            MiGameInfo = new MenuItem(Activity, MenuType.GameInfo, infoCircleView, CLGameFlow, mtvInfo, ViewModel.GameRulesButtonText, Resource.Drawable.ic_game_rules, _defaultGrayColor);

            // Selection and info use Click, while Home uses Touch so the gesture detector can tell
            // a single tap from a double tap.
            _llMenuItemSelectView.Click += MenuViewSelectionClick;
            _llMenuItemInfo.Click += MenuGameInfoClick;

            MenuItems = new List<MenuItem> { MiHome, MiSelectViewType, MiGameInfo };

            // A single tap on Home acts like the back button and asks for quit confirmation. A
            // double tap opens the debug bar when debugging is enabled.
            var onDoubleTapListener = new DoubleTapGestureListener {
                DoubleTapped = OnHomeButtonDoubleTap,
                SingleTapped = () => OnBackButtonPressed()
            };

            _doubleTapGestureDetector = new GestureDetector(Activity, onDoubleTapListener);
            _llMenuItemHome.Touch += MiHome_Touch;


            ScorecardContainer = view.FindViewById<ConstraintLayout>(Resource.Id.clScorecardContainer);
            ScorecardContainer.SetTestIdentifier("Game_ScoreCardId");
            ScorecardContainer?.SetZ(1);
            ScorecardContainer.Clickable = IsPhone;

            _llScorecardPlayerContainer = view.FindViewById<LinearLayout>(Resource.Id.llScorecardPlayerContainer);
            _llScorecardPlayerContainer?.SetZ(1);
            LavAnimationPoints = view.FindViewById<LottieAnimationView>(Resource.Id.lavAnimationPoints);
            LavAnimationPoints.Visibility = ViewStates.Gone;
            // AddAnimations needs LavAnimationPoints, so it runs right after that view is found.
            AddAnimations();
            VsScorecardContent = view.FindViewById<ViewStub>(Resource.Id.vsScorecardContent);
            // Subclasses inflate the stub here and must set ScorecardContent, because the next
            // line searches inside it and the base implementation sets nothing.
            InitializeScorecardContentUi(VsScorecardContent);
            FlPointIndicatorBackground = ScorecardContent.FindViewById<LinearLayout>(Resource.Id.flPointIndicatorBackground);
            FlPointIndicatorBackground?.SetZ(1);
            // Must run before the device branch below, which hides TvChangeView on tablets.
            CreateViewSelectionMenu(view);
            CreateGameInfoMenu(view);

            lbPhoneLeaderboardView = view.FindViewById<LeaderboardView>(Resource.Id.lbPhoneRoundLeaderBoardOverlay);
            lbPhoneLeaderboardView.SetTestIdentifier("Game_ActiveLeaderboardCardId");

            // Phones and tablet portrait put the leaderboard into the pager and use the overlay's
            // round number and list views. Other tablets keep the overlay visible and dock the
            // leaderboard separately.
            if (IsTabletPortraitOrPhone) {
                if (lbPhoneLeaderboardView != null) {
                    lbPhoneLeaderboardView.SetZ(1);
                    _tvPhoneRoundNumber = lbPhoneLeaderboardView.FindViewById<TextView>(Resource.Id.tvRound);
                    _llPhoneLeaderBoardAfterTurnContainer =
                        lbPhoneLeaderboardView.FindViewById<LinearLayout>(Resource.Id.llLeaderboardContainer);
                }

                InitializeGameViewForPhones(view);
            }
            else {
                lbPhoneLeaderboardView.Visibility = ViewStates.Visible;
                TvChangeView.Visibility = ViewStates.Gone;
                InitializeGameViewForTablets(view);
            }

            OnShowUpdatedLeaderBoard();
        }

        private void MenuViewSelectionClick(object sender, EventArgs e) {
            // Toggles the view menu: it opens when another menu or no menu is open, and all menus
            // close when it is already open.
            ViewModel.SelectMenu(SelectedMenuType != MiSelectViewType.MenuType
                ? MiSelectViewType.MenuType
                : MenuType.Closed);
        }

        /// <summary>
        /// Same toggle as the view menu, for the game-info menu.
        /// </summary>
        private void MenuGameInfoClick(object sender, EventArgs e) {
            ViewModel.SelectMenu(SelectedMenuType != MiGameInfo.MenuType
                ? MiGameInfo.MenuType
                : MenuType.Closed);
        }

        private void CreateViewSelectionMenu(View view) {
            ClViewSelectionMenuView = view.FindViewById<ConstraintLayout>(Resource.Id.clViewSelectionMenuView);
            if (ClViewSelectionMenuView == null) return;
            var titleFont = TypefaceHelper.TitleFont(Activity.Assets);

            // AvailableViews must be current before one GameViewSelectionMenuItem is created for
            // each entry below.
            ViewModel.UpdateAvailableViews(!IsTabletPortraitOrPhone);

            TvChangeView = ClViewSelectionMenuView.FindViewById<TextView>(Resource.Id.tvChangeView);
            TvChangeView.Typeface = titleFont;
            LlChangeViewContainer = ClViewSelectionMenuView.FindViewById<LinearLayout>(Resource.Id.llChangeViewContainer);

            GameViewSelectionItems = new List<GameViewSelectionMenuItem>();

            foreach (var gameView in ViewModel.AvailableViews) {
                var mi = new GameViewSelectionMenuItem(Context, gameView.GameRenderingType,
                    gameView.AssociatedViewMenu, gameView.Title,
                    gameView.Icon != null ? Resources.GetIdentifier(gameView.Icon, "drawable", Context.PackageName) : 0);
                // Choosing a view selects it in the view model and closes the menu through the
                // SelectedMenuType setter, which refreshes the menu states immediately.
                mi.Click += (o, e) => {
                    ViewModel.SelectView(gameView.GameRenderingType);
                    SelectedMenuType = MenuType.Closed;
                };
                LlChangeViewContainer.AddView(mi);
                GameViewSelectionItems.Add(mi);
            }

            ClViewSelectionMenuView.Visibility = ViewStates.Gone;
        }

        private void CreateGameInfoMenu(View view) {
            flGameInfoContainer = view.FindViewById<FrameLayout>(Resource.Id.flGameInfoContainer);
            llTargetOverviewContainer = view.FindViewById<LinearLayout>(Resource.Id.llTargetOverviewContainer);
            llGameInfoLayout = view.FindViewById<LinearLayout>(Resource.Id.llGameInfoLayout);
            clTargetOverViewHeader = view.FindViewById<ConstraintLayout>(Resource.Id.clTargetOverViewHeader);

            CLGameFlow.SetBackgroundColor(Constants.Colors.GameRulesBackground.ToAndroidColor());

            var gameInfoLogo = view.FindViewById<ImageView>(Resource.Id.ivGameInfoLogo);
            // Needs CurrentGame and its Template. ResourceHelper maps the logo name to a drawable
            // id.
            gameInfoLogo.SetImageResource(ResourceHelper.GetDrawableValue(ViewModel.CurrentGame.Template.GameLogoResourceName));

            _tvGameInfoRules = view.FindViewById<TextView>(Resource.Id.tvGameInfoRules);
        }

        #region Home button related methods

        private void MiHome_Touch(object sender, View.TouchEventArgs e) {
            // Every touch on Home goes to the detector, which fires either the single-tap or the
            // double-tap callback.
            _doubleTapGestureDetector?.OnTouchEvent(e.Event);
        }

        private void OnHomeButtonDoubleTap() {
            // Double taps are ignored unless the view model enables debugging and the host
            // activity supplies the debug menu container.
            if (ViewModel.IsDebugEnabled == false)
                return;

            if (Activity is ActivityFlowHostView activity)
                UIHelpers.ShowDebugBar(true, activity.DebugMenuContainer);
        }

        #endregion

        protected virtual void InitializeGameViewForTablets(View view) {
            _flowViewItems = CreateSkiaViews();

            // On tablets the leaderboard is not a pager page. It is a cached LeaderboardView added
            // to its own container, so the pager holds only the Skia views.
            fvpiLeaderboard = new FlowViewItem((int) GameRenderingType.LeaderBoard) { CachedView = new LeaderboardView(Activity) };
            _tvRound = fvpiLeaderboard.CachedView.FindViewById<TextView>(Resource.Id.tvRound);
            FlLeaderboardViewContainer = view.FindViewById<FrameLayout>(Resource.Id.flLeaderboardViewContainer);
            FlLeaderboardViewContainer.AddView(fvpiLeaderboard.CachedView);
            _llLeaderboardContainer = ((LeaderboardView)fvpiLeaderboard.CachedView).LeaderboardContainer;

            InitializeViewPagerAndCircleIndicator(view, 2);

            ((LeaderboardView) fvpiLeaderboard.CachedView).SvLeaderboardViewContainer.Touch += SvLeaderboardViewContainer_Touch;

            _leaderBoardItem = fvpiLeaderboard;
        }

        private void SvLeaderboardViewContainer_Touch(object sender, View.TouchEventArgs e) {
            // Touches on the leaderboard's scroll container are also fed to the pager, so a swipe
            // there can change pages. Handled = false lets the scroll container process the same
            // event too.
            _viewPager?.DispatchTouchEvent(e.Event);
            e.Handled = false;
        }

        protected virtual void InitializeGameViewForPhones(View view) {
            _flowViewItems = CreateSkiaViews();

            // A local variable, not the fvpiLeaderboard property, so on phones that property stays
            // null. The leaderboard becomes the last pager page.
            var fvpiLeaderboard = new FlowViewItem((int) GameRenderingType.LeaderBoard) { CachedView = new LeaderboardView(Context) };
            _flowViewItems.Add(fvpiLeaderboard);
            InitializeViewPagerAndCircleIndicator(view, 2);
            _leaderBoardItem = fvpiLeaderboard;

            var targetOverviewContainer = ((LeaderboardView)_leaderBoardItem.CachedView).TargetOverviewContainer;
            // The leaderboard's target overview section is hidden on phones whenever the layout
            // contains it.
            if (targetOverviewContainer != null) targetOverviewContainer.Visibility = ViewStates.Gone;

            _tvRound = _leaderBoardItem.CachedView.FindViewById<TextView>(Resource.Id.tvRound);
            _llLeaderboardContainer = ((LeaderboardView) _leaderBoardItem.CachedView).LeaderboardContainer;
        }

        private void InitializeViewPagerAndCircleIndicator(View view, int pagelimit = 2) {
            // A missing view or a negative page limit leaves the pager unconfigured.
            if (view == null || pagelimit < 0)
                return;

            _viewPager = view.FindViewById<EdgeToEdgeViewPager>(Resource.Id.viewpager);
            // With a limit of 2 the pager keeps up to two pages alive on each side, so with three
            // pages all of them stay instantiated while the middle one is shown.
            _viewPager.OffscreenPageLimit = pagelimit;
            // The 20 dp page gap converted to pixels, for example 60 px at density 3.
            // OnViewPagerScrollChange uses the same margin in its thresholds.
            _viewPager.PageMargin = (int) Conversions.DpToPx(20f, view);

            _viewPager.ScrollChange += OnViewPagerScrollChange;

            _viewPagerAdapter = new GamePagerAdapter { Items = _flowViewItems };
            _viewPager.Adapter = _viewPagerAdapter;
            // Starts on the middle page without animation. PageSelected(1) below then highlights
            // dot 1 and selects that page's view type in the view model.
            _viewPager.SetCurrentItem(1, false);

            _pagerDot0 = view.FindViewById(Resource.Id.pager_dot_0);
            _pagerDot1 = view.FindViewById(Resource.Id.pager_dot_1);
            _pagerDot2 = view.FindViewById(Resource.Id.pager_dot_2);

            // Dots 0 and 1 must exist; dot 2 is optional and shares dot 1's circular outline
            // provider.
            _pagerDot0.OutlineProvider = _pagerDot1.OutlineProvider = new CircleOutlineProvider();
            _pagerDot0.ClipToOutline = _pagerDot1.ClipToOutline = true;

            if (_pagerDot2 != null) {
                _pagerDot2.OutlineProvider = _pagerDot1.OutlineProvider;
                _pagerDot2.ClipToOutline = true;
            }

            PageSelected(1);
        }

        private void OnViewPagerScrollChange(object sender, View.ScrollChangeEventArgs e) {
            // Uses the pager's horizontal scroll offset. With a 1080 px wide view and a 60 px
            // margin the threshold is 1080 + 60 - 1 = 1139. ScrollX of -1139 or less selects page
            // 0, 1139 or more selects page 2, exactly 0 selects page 1, and any value in between
            // leaves the selection unchanged.
            var scrollPosition = e.ScrollX;
            var offsetToBigToSelectSideFragments = View.Width + _viewPager.PageMargin - 1;

            if (scrollPosition <= -offsetToBigToSelectSideFragments)
                PageSelected(0);
            else if (scrollPosition >= offsetToBigToSelectSideFragments)
                PageSelected(2);
            else if (scrollPosition == 0)
                PageSelected(1);
        }

        private void PageSelected(int position, bool selectInViewModel = true) {
            // position indexes a three-element array, so it must be 0 to 2. The view model lookup
            // below also needs the adapter to hold at least position + 1 items.
            var dots = new[] {_pagerDot0, _pagerDot1, _pagerDot2};
            var currentSelectedIndicator = dots[position];

            foreach (var dot in dots)
                if (dot != null && dot != currentSelectedIndicator)
                    dot.SetBackgroundColor(Color.LightGray);

            if (currentSelectedIndicator != null)
                currentSelectedIndicator.SetBackgroundColor(Color.White);

            // selectInViewModel is false when the change came from the view model through
            // OnViewTypeSelected. This avoids calling SelectView back with the same value that
            // triggered it.
            if (selectInViewModel) {
                var flowViewItem = _viewPagerAdapter.Items[position];

                if (flowViewItem != null) {
                    var viewType = flowViewItem.ViewType;
                    ViewModel?.SelectView((GameRenderingType)viewType);
                }
            }

            _pageSelectedIndex = position;
        }

        private void AddAnimations() {
            // The list is cleared first, so repeated calls do not grow it.
            _animationList.Clear();
            foreach (string animation in _animations) {
                _animationList.Add(LavAnimationPoints);
            }
        }

        /// <summary>
        /// On tablets _flowViewItems holds no leaderboard item. A cached view is null when no
        /// matching rendering is present.
        /// </summary>
        protected virtual void OnViewTypeSelected() {
            // Trajectory and top-view pages are found by rendering type. A missing page gives a
            // null view, which the pause and resume helpers ignore.
            var cachedTrajectoryView = _flowViewItems
                .FirstOrDefault(v => GameRenderingTypeExtension.IsTrajectoryViewRendering((GameRenderingType) v.ViewType))
                ?.CachedView;

            var cachedDispersionView = _flowViewItems
                .FirstOrDefault(v => GameRenderingTypeExtension.IsTopViewRendering((GameRenderingType) v.ViewType))
                ?.CachedView;

            int position = -1;

            if (_viewPagerAdapter != null) {
                // Position stays -1 when no page has the selected view type, and the pager is then
                // left on its current page.
                var flowViewItem = _viewPagerAdapter.Items.FirstOrDefault(i => i.ViewType == (int)ViewModel.SelectedViewType);
                position = _viewPagerAdapter.Items.IndexOf(flowViewItem);
            }

            PauseUnpauseSkiaViews(cachedTrajectoryView, cachedDispersionView);

            // Moves the pager without animation and without selecting again in the view model.
            // PageSelected(position, false) keeps the dots in step.
            if (position != -1 && position != _pageSelectedIndex) {
                _viewPager.SetCurrentItem(position, false);
                PageSelected(position, false);
                return;
            }
        }

        private void PauseUnpauseSkiaViews(View cachedTrajectoryView, View cachedDispersionView) {
            // Top and landing views resume the dispersion Skia view and pause the trajectory one.
            // Back, side and front views do the reverse. The leaderboard and any other type pause
            // both, so at most one of the two scroll views is resumed.
            switch (ViewModel.SelectedViewType) {
                case GameRenderingType.RangeTopViewResult:
                case GameRenderingType.RangeLandingResult:
                case GameRenderingType.RangeLandingAim:
                    if (IsTabletPortraitOrPhone) _flCurrentPlayerContainer.Visibility = ViewStates.Visible;
                    ResumeCachedSkiaScrollView(cachedDispersionView);
                    PauseCachedSkiaScrollView(cachedTrajectoryView);
                    return;
                case GameRenderingType.RangeBackViewResult:
                case GameRenderingType.RangeSideViewResult:
                case GameRenderingType.RangeFrontViewResult:
                    if (IsTabletPortraitOrPhone) _flCurrentPlayerContainer.Visibility = ViewStates.Visible;
                    ResumeCachedSkiaScrollView(cachedTrajectoryView);
                    PauseCachedSkiaScrollView(cachedDispersionView);
                    return;
                case GameRenderingType.LeaderBoard:
                    // Invisible rather than Gone here. When OnMenuTypeSelected runs right after,
                    // as in the SelectedViewType setter, and no menu is open, its default branch
                    // sets Gone instead.
                    if (IsTabletPortraitOrPhone) _flCurrentPlayerContainer.Visibility = ViewStates.Invisible;
                    PauseCachedSkiaScrollView(cachedTrajectoryView);
                    PauseCachedSkiaScrollView(cachedDispersionView);
                    return;
                default:
                    PauseCachedSkiaScrollView(cachedTrajectoryView);
                    PauseCachedSkiaScrollView(cachedDispersionView);
                    return;
            }
        }

        private void PauseCachedSkiaScrollView(View cachedView) {
            // Anything that is not a GameSkiaView, including null or the leaderboard view, is
            // ignored.
            if (cachedView is GameSkiaView skiaView) {
                skiaView.SkiaScrollView.OnPause();
            }
        }

        private void ResumeCachedSkiaScrollView(View cachedView) {
            if (cachedView is GameSkiaView skiaView) {
                skiaView.SkiaScrollView.OnResume();
            }
        }

        /// <summary>
        /// This method makes sure that the current selected view is not visable/usable from the change view menu
        /// </summary>
        private void UpdateViewSelectionViews() {
            foreach (var item in GameViewSelectionItems) {
                item.Visibility = item.GameRenderingType == SelectedViewType ? ViewStates.Gone : ViewStates.Visible;
            }
        }
        
        protected virtual void OnMenuTypeSelected() {

            // Returns before any menu work when the layout has no view-selection menu. This also
            // covers calls made before InitializeUi has run.
            if (ClViewSelectionMenuView == null) return;

            UpdateMenuVisibility();

            foreach (var menuItem in MenuItems) {
                UpdateMenuItemState(menuItem);
                SetMenuItemColor(menuItem);
            }
            
            UpdateDemoButtonAlpha();

            // ShowGameInfo is bound to flGameInfoContainer's visibility in SetupBindings, so this
            // write opens or closes the info panel.
            ViewModel.ShowGameInfo = SelectedMenuType == MenuType.GameInfo;
        }

        private void UpdateMenuItemState(MenuItem menuItem) {
            // With the menu closed, every item shows its closed state. Otherwise only the open
            // item shows its open state and the others are marked unselectable.
            if (SelectedMenuType == MenuType.Closed) {
                menuItem.ShowClosedState();
                return;
            }

            if (SelectedMenuType == menuItem.MenuType) {
                menuItem.ShowOpenState();
                return;
            }

            menuItem.ShowUnselectableState();
        }

        private void UpdateDemoButtonAlpha() {
            // Reduce the visibility of the Demo button if any menu item is open
            DemoHitBallButton.Alpha = SelectedMenuType == MenuType.Closed ? 1f : 0.35f;

            // DemoHitBallButton is faded unconditionally, DemoExitButton only when it is not null.
            // Both use alpha 0.35 while any menu is open.
            if (!DemoExitButton.IsNull()) {
                DemoExitButton.Alpha = SelectedMenuType == MenuType.Closed ? 1f : 0.35f;
            }
        }

        private void UpdateMenuVisibility() {
            switch (SelectedMenuType) {
                case MenuType.Selection:
                    UpdateViewSelectionViews();
                    ClViewSelectionMenuView.Visibility = ViewStates.Visible;
                    // The current-player card is hidden while either menu is open.
                    _flCurrentPlayerContainer.Visibility = ViewStates.Gone;
                    break;
                case MenuType.GameInfo:
                    ClViewSelectionMenuView.Visibility = ViewStates.Gone;
                    _flCurrentPlayerContainer.Visibility = ViewStates.Gone;
                    break;
                default:
                    ClViewSelectionMenuView.Visibility = ViewStates.Gone;
                    // With all menus closed the player card shows again, except on the leaderboard
                    // view.
                    _flCurrentPlayerContainer.Visibility = SelectedViewType == GameRenderingType.LeaderBoard ? ViewStates.Gone : ViewStates.Visible;
                    break;
            }
        }

        private void SetMenuItemColor(MenuItem menuItem) {
            // Home keeps a white circle and all other items the almost-black default, in every
            // menu state.
            if (menuItem.MenuType == MenuType.Home) {
                menuItem.SetCircleColor(Color.White);
            }
            else {
                menuItem.SetCircleColor(_defaultGrayColor);
            }
        }

        protected virtual void OnShowUpdatedLeaderBoard() {
            if (FlLeaderboardViewContainer != null)
                FlLeaderboardViewContainer.Alpha = 1;
        }

        protected virtual LottieAnimationView GetAnimationView(int scoreLevel) {
            // Returns null when scoreLevel is at or past the list size. With four entries, levels
            // 0 to 3 return LavAnimationPoints and level 4 returns null.
            if (_animationList != null && _animationList.Count > scoreLevel) {
                return _animationList[scoreLevel];
            }

            return null;
        }

        #region PointsIndicatorFuncions

        /// <summary>
        /// redrawAll defaults to true, and the one call shown here passes no value. So the in-place
        /// branch runs only for an empty-container check failing and a caller passing false.
        /// </summary>
        private void UpdateLeaderboardPlayersView(List<GameLeaderBoardItem> leaderBoardPlayers, bool redrawAll = true) {
            if (_llLeaderboardContainer == null || leaderBoardPlayers == null) {
                return;
            }

            // Returns once the fragment has lost its context, because new rating views need one.
            if (this.IsNull() || Context.IsNull()) {
                return;
            }

            // An empty container cannot be updated in place, so it forces a full rebuild.
            if (_llLeaderboardContainer.ChildCount == 0) {
                redrawAll = true;
            }
            
            // Full rebuild: one PlayerRatingView per leaderboard item, added in list order, so the
            // item order sets the on-screen order.
            if (redrawAll) {
                _llLeaderboardContainer.RemoveAllViews();

                foreach (var scoreItem in leaderBoardPlayers) {

                    var leaderboardPlayerView = new PlayerRatingView(Context, false, scoreItem.IsActive) {
                        PlayerId = scoreItem.PlayerId,
                        BackgroundColor = scoreItem.Color.ToAndroidColor(),
                        Rank = scoreItem.CurrentRankString,
                        PlayerName = scoreItem.Name,
                        ShotsPerRound = scoreItem.ShotsPerRound,
                        ShotsTakenCurrentRound = scoreItem.ShotsTakenCurrentRound,
                        TotalPoints = scoreItem.PrimaryScore.ToString(),
                        ShowFlag = scoreItem.UsesFlagIcon,
                        IsDouble = scoreItem.IsActive,
                        GameName = scoreItem.GameType,
                        ScoreUnit = scoreItem.ScoreUnit,
                        PlayerScores = scoreItem.ScoreItems,
                        CurrentRound = scoreItem.CurrentRound,
                        ScoreShortUnit = scoreItem.ScoreShortUnit
                    };

                    leaderboardPlayerView.SetProperties();
                    _llLeaderboardContainer.AddView(leaderboardPlayerView);
                }
            }
            else {
                // In-place update: each item is matched to existing views by PlayerId. Players
                // without a view are not added, and views without an item keep their old values.
                // UseImagesForShotCounter is set only on this path.
                foreach (var scoreItem in leaderBoardPlayers) {

                    for (var i = 0; i < _llLeaderboardContainer.ChildCount; i++) {
                        if (!(_llLeaderboardContainer.GetChildAt(i) is PlayerRatingView plv)) continue;
                        if (!plv.PlayerId.Equals(scoreItem.PlayerId)) continue;

                        plv.BackgroundColor = UIHelpers.SystemColorToAndroidColor(scoreItem.Color);
                        plv.Rank = scoreItem.CurrentRankString;
                        plv.PlayerName = scoreItem.Name;
                        plv.ShotsPerRound = scoreItem.ShotsPerRound;
                        plv.ShotsTakenCurrentRound = scoreItem.ShotsTakenCurrentRound;
                        plv.TotalPoints = scoreItem.PrimaryScore.ToString();
                        plv.ShowFlag = scoreItem.UsesFlagIcon;
                        plv.IsDouble = scoreItem.IsActive;
                        plv.ScoreUnit = scoreItem.ScoreUnit;
                        plv.ScoreShortUnit = scoreItem.ScoreShortUnit;
                        plv.UseImagesForShotCounter = scoreItem.IsActive;
                        plv.SetProperties();
                    }
                }
            }

        }

        private void UpdatePhoneLeaderboardPlayersView(List<GameLeaderBoardItem> leaderBoardPlayers) {
           
            // Only phones and tablet portrait have the after-turn overlay list; on other layouts
            // this returns at once.
            if (!IsTabletPortraitOrPhone || ViewModel == null) {
                return;
            }
            
            if (_llPhoneLeaderBoardAfterTurnContainer == null || leaderBoardPlayers == null) {
                return;
            }

            if (this.IsNull() || Context.IsNull()) {
                return;
            }

            // Always rebuilt from scratch. IsDouble is false on every row, and the score unit
            // comes from the game template rather than from the item.
            _llPhoneLeaderBoardAfterTurnContainer.RemoveAllViews();

            foreach (var scoreItem in leaderBoardPlayers) {

                var leaderboardPlayerView = new PlayerRatingView(Context, false, scoreItem.IsActive) {
                    PlayerId = scoreItem.PlayerId,
                    BackgroundColor = scoreItem.Color.ToAndroidColor(),
                    Rank = scoreItem.CurrentRankString,
                    PlayerName = scoreItem.Name,
                    ShotsPerRound = scoreItem.ShotsPerRound,
                    ShotsTakenCurrentRound = scoreItem.ShotsTakenCurrentRound,
                    TotalPoints = scoreItem.PrimaryScore.ToString(),
                    ShowFlag = scoreItem.UsesFlagIcon,
                    IsDouble = false,
                    GameName = ViewModel.GameName,
                    ScoreShortUnit = scoreItem.ScoreShortUnit,
                    ScoreUnit = ViewModel.CurrentGame?.Template?.ScoreUnit,
                    PlayerScores = scoreItem.ScoreItems,
                    CurrentRound = ViewModel.CurrentRound
                };

                leaderboardPlayerView.SetProperties();
                _llPhoneLeaderBoardAfterTurnContainer.AddView(leaderboardPlayerView);
            }
        }

        #endregion

        public async Task FitMenuItems() {
            try {
                // The flag is checked inside the semaphore, so a second caller that waited during
                // the first resize sees HasResizedMenuItems as true and returns. The finally block
                // releases on every path, including that early return.
                await _semaphore.WaitAsync();
                if (HasResizedMenuItems) return;
                var isTablet = Resources.GetBoolean(Resource.Boolean.isTablet);
                var menuItemSizeInDp = Resources.GetDimensionPixelSize(Resource.Dimension.MenuItemSize);
                await View.FitMenuItemsLabels(MenuItems, true, menuItemSizeInDp,
                    Conversions.SpToPx(isTablet ? 14 : 5, View));
                HasResizedMenuItems = true;
            }
            finally {
                _semaphore.Release();
            }
        }

        public override MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request) {
            var attribute = base.PresentationAttribute(request);
            if (attribute is MvxFragmentPresentationAttribute fragmentAttribute) {
                // The game fragment is never added to the back stack, so a later back navigation
                // does not return to it.
                fragmentAttribute.AddToBackStack = false;
            }

            return attribute;
        }
        #region Binding setup

        private void SetupPrivateBindings(MvxFluentBindingDescriptionSet<GameBaseView<TBase>, TBase> set) {
            // _tvRound is found inside the leaderboard view during InitializeUi, so this binding
            // needs InitializeUi to have run.
            set.Bind(_tvRound)
                .For(v => v.Text)
                .To(vm => vm.RoundIndicatorText);

            // Binding MainLane runs its setter, and that setter is what subscribes the timeline
            // handlers.
            set.Bind()
                .For(v => v.MainLane)
                .To(vm => vm.MainLane);

            set.Bind()
                .For(v => v.SelectedViewType)
                .To(vm => vm.SelectedViewType);

            set.Bind()
                .For(v => v.SelectedMenuType)
                .To(vm => vm.SelectedMenuType);

            // _tvPhoneRoundNumber exists only on phones and tablet portrait, hence the guard.
            if (IsTabletPortraitOrPhone) {
                set.Bind(_tvPhoneRoundNumber)
                    .For(v => v.Text)
                    .To(vm => vm.LeaderBoardOverlayRoundText);
            }

            set.Bind(ClViewSelectionMenuView)
                .For(v => v.BindClick())
                .To(vm => vm.CloseAllOpenMenus);

            set.Bind(TvChangeView)
                .For(v => v.Text)
                .To(vm => vm.ChangeViewText);

            set.Bind(DemoHitBallButton)
                .For(v => v.BindVisible())
                .To(vm => vm.DemoModeEnabled);

            set.Bind(DemoHitBallButton)
                .For(v => v.BindClick())
                .To(vm => vm.DemoSimulateShotCommand);
           
            set.Bind(_tvGameInfoRules)
                .To(vm => vm.Description);

            // index pairs each Skia view with GameModels[index], matching the order in which
            // CreateSkiaViews created them. The selection-item icon binding uses the same index.
            int index = 0;
            foreach (var skiaView in GameSkiaViews) {
                set.Bind(skiaView.SkiaScrollView)
                    .For(v => v.CanEnableDebug)
                    .To(vm => vm.IsDebugEnabled);

                set.Bind(skiaView.SkiaScrollView.SkiaView.BackgroundImage)
                    .For(v => v.BindImagePath())
                    .To(vm => vm.GameModels[index].CourseModel.BackgroundImageUrl);

                set.Bind(skiaView.SkiaScrollView.SkiaView)
                    .For(v => v.Rendering)
                    .To(vm => vm.GameModels[index].CourseModel.Rendering);

                set.Bind(skiaView.SkiaScrollView)
                    .For("ImageScaleFactor")
                    .To(vm => vm.GameModels[index].CourseModel.ImageScaleFactor);

                set.Bind(skiaView.SkiaOverlayView.OverlayViewsSource)
                    .For(v => v.ItemsSource)
                    .To(vm => vm.GameModels[index].CourseModel.Rendering.OverlayViews);

                // The icon binding is added only when selection items exist and that game model
                // has a rendering.
                if (GameViewSelectionItems != null && ViewModel.GameModels[index].CourseModel.Rendering != null) {
                    set.Bind(GameViewSelectionItems[index])
                        .For("IconPath")
                        .To(vm => vm.GameModels[index].CourseModel.BackgroundImageUrl);
                }

                index++;
            }


            set.Bind(_debugMenuAdapter)
                .For(v => v.ItemsSource)
                .To(vm => vm.DebugMenuItems);
        }

        protected virtual void SetupBindings(MvxFluentBindingDescriptionSet<GameBaseView<TBase>, TBase> set) {
            // An override that does not call base leaves flGameInfoContainer unbound from
            // ShowGameInfo.
            set.Bind(flGameInfoContainer)
            .For(v => v.BindVisible())
            .To(vm => vm.ShowGameInfo);
        }
        
        protected virtual void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        }
        #endregion

        /// <summary>
        /// If you alse need to bind the FluentBindingDescriptionSet, do so if it is needed
        /// E.g. to initialize bindings to some of the available views in the xml used with ViewStubs
        /// </summary>
        /// <param name="onViewStub"></param>
        protected virtual void InitializeScorecardContentUi(ViewStub onViewStub) {
        }

        protected void InitializeScoreCardInfoBoxes(LinearLayout llShotInfoOne, LinearLayout llShotInfoTwo) {
            // Two identical stat tiles are inflated without being attached, sized to fill their
            // parents, and given placeholder "-" content. Their content TextViews are kept for
            // PrepareScorePopupSetupStatItems and ResizeScoreStatItems, so this must run before
            // either of them.
            _statsItemOne = (FrameLayout) LayoutInflater.Inflate(Resource.Layout.StatsItemNoAutofit, llShotInfoOne, false);
            _statsItemOne.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);
            _statsItemOne.FindViewById<ImageView>(Resource.Id.ivLoudspeaker).Visibility = ViewStates.Gone;

            llShotInfoOne.RemoveAllViews();
            llShotInfoOne.AddView(_statsItemOne);

            _statsItemOne.FindViewById<TextView>(Resource.Id.tvStatsItemHeader).Text = ViewModel.DistanceTitle;
            _statsItemOne.FindViewById<TextView>(Resource.Id.tvStatsItemFooter).Text = ViewModel.CurrentDistanceShortUnit; //"m"/"yd"
            _statsItemOne.FindViewById<TextView>(Resource.Id.tvStatsItemContent).Text = "-";
            _tvStatOne = _statsItemOne.FindViewById<TextView>(Resource.Id.tvStatsItemContent);

            _statsItemTwo = (FrameLayout) LayoutInflater.Inflate(Resource.Layout.StatsItemNoAutofit, llShotInfoTwo, false);
            _statsItemTwo.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);
            _statsItemTwo.FindViewById<ImageView>(Resource.Id.ivLoudspeaker).Visibility = ViewStates.Gone;

            llShotInfoTwo.RemoveAllViews();
            llShotInfoTwo.AddView(_statsItemTwo);

            _statsItemTwo.FindViewById<TextView>(Resource.Id.tvStatsItemHeader).Text = Strings.FromTargetString; //Distance from target
            _statsItemTwo.FindViewById<TextView>(Resource.Id.tvStatsItemFooter).Text = ViewModel.CurrentDistanceShortUnit; //"m"/"yd"
            _statsItemTwo.FindViewById<TextView>(Resource.Id.tvStatsItemContent).Text = "-";
            _tvStatTwo = _statsItemTwo.FindViewById<TextView>(Resource.Id.tvStatsItemContent);
        }

        protected virtual void PrepareScorePopup(ScoreCardTimelineEvent scEvent) {
            // Does nothing without a context or an event.
            if (Context.IsNull() || scEvent == null) {
                return;
            }

            //Set players color, remove and add android view
            ActivePlayerColor = scEvent.PlayerColor.ToAndroidColor();

            // The scorecard shows a new rating card for the scoring player, with shot counters at
            // zero, replacing the card from the previous popup. Its inner container then gets
            // 16/8/16 dp margins converted to px with rounding: at density 2.625, 16 dp is
            // (int)(42 + 0.5) = 42 px and 8 dp is 21 px.
            PlayerRatingView prv = new PlayerRatingView(Context, false, false) {
                PlayerId = scEvent.PlayerId,
                BackgroundColor = ActivePlayerColor,
                Rank = scEvent.Rank,
                PlayerName = scEvent.PlayerName,
                ShotsPerRound = 0,
                ShotsTakenCurrentRound = 0,
                ShowFlag = false,
                IsDouble = false,
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            };

            (prv.FindViewById<LinearLayout>(Resource.Id.llPlayerRatingViewContainer)?.LayoutParameters as LinearLayout.LayoutParams)?.SetMargins((int) (16 * Context.Resources.DisplayMetrics.Density + 0.5f), (int) (8 * Context.Resources.DisplayMetrics.Density + 0.5f), (int) (16 * Context.Resources.DisplayMetrics.Density + 0.5f), 0);

            // The point indicator's rounded-bottom drawable is tinted with the player's colour.
            FlPointIndicatorBackground?.SetBackgroundColorToDrawable(Context, Resource.Drawable.shape_rounded_corners_bottom_5dp, Resource.Id.roundedcornersframebottom, ActivePlayerColor);
            _llScorecardPlayerContainer?.RemoveAllViews();
            _llScorecardPlayerContainer?.AddView(prv);
        }

        protected virtual void PrepareScorePopupSetupStatItems(ScoreCardTimelineEvent scEvent, LinearLayout llShotInfoOne, LinearLayout llShotInfoTwo) {
            // Returns when either container is missing. Otherwise it writes the event's distances
            // into the tiles created by InitializeScoreCardInfoBoxes.
            if (llShotInfoOne == null || llShotInfoTwo == null) {
                return;
            }

            _tvStatOne.Text = scEvent.ShotDistance;
            _tvStatTwo.Text = scEvent.TargetDistance;
        }

        protected async Task ResizeScoreStatItems() {
            // Each tile's content is fitted against its header and footer with a 56 dp bound. The
            // two tiles are processed one after the other.
            await _statsItemOne.AdjustParameterTileContentSize(_statsItemOne.FindViewById<TextView>(Resource.Id.tvStatsItemHeader), _statsItemOne.FindViewById<TextView>(Resource.Id.tvStatsItemFooter), (int) Conversions.DpToPx(56f, _statsItemOne));
            await _statsItemTwo.AdjustParameterTileContentSize(_statsItemTwo.FindViewById<TextView>(Resource.Id.tvStatsItemHeader), _statsItemTwo.FindViewById<TextView>(Resource.Id.tvStatsItemFooter), (int) Conversions.DpToPx(56f, _statsItemTwo));
        }

        protected async void CalculateAndUpdateFontSizes(object sender, EventArgs e) {
            // A GlobalLayout handler. It waits for the first layout that gives _llShotInfoOne a
            // width, resizes the tiles once, then unsubscribes itself.
            if (!_hasUpdatedFontSizes && _llShotInfoOne.Width > 0) {
                await ResizeScoreStatItems();

                if (_llShotInfoOne?.ViewTreeObserver != null)
                    _llShotInfoOne.ViewTreeObserver.GlobalLayout -= CalculateAndUpdateFontSizes;

                _hasUpdatedFontSizes = true;
            }
        }

        private List<FlowViewItem> CreateSkiaViews() {
            var views = new List<FlowViewItem>();
            // Clearing GameSkiaViews keeps it in step with the returned items: both end up with
            // one entry per game model, in GameModels order.
            GameSkiaViews.Clear();

            foreach (var gameModel in ViewModel.GameModels) {

                // Each game model gets a vertical, fit-to-height scroll view with zoom, scroll and
                // clickable children enabled. It also gets an overlay view named after the game
                // and its rendering type.
                var skiaScrollView = new SkiaScrollView(Activity, Android.Media.Orientation.Vertical) {
                    DisableZoomAndScroll = false,
                    HasClickableChildren = true,
                    SkiaScrollViewScale = SkiaScrollViewScale.VerticalFit
                };

                var skiaOverlayView = new SkiaOverlayView(
                    Activity, 
                    skiaScrollView,
                    $"GameFlowView - {ViewModel.CurrentGame} - {gameModel.GameRenderingType}", 
                    SkiaScrollViewImageOrientation.Portrait
                );
                var gameSkiaView = new GameSkiaView(Activity, skiaScrollView, skiaOverlayView);
                GameSkiaViews.Add(gameSkiaView);
                views.Add(new FlowViewItem((int)gameModel.GameRenderingType) { CachedView = gameSkiaView });
            }

            return views;
        }

        /// <summary>
        /// Pages are prebuilt cached views, so the adapter only adds them to and removes them from
        /// the container. Items must be set before the adapter is attached, because Count reads it.
        /// </summary>
        private class GamePagerAdapter : PagerAdapter {
            public List<FlowViewItem> Items { get; set; }

            public override int Count => Items.Count;

            public override bool IsViewFromObject(View view, Java.Lang.Object @object) {
                // InstantiateItem returns the view itself as the page key, so comparing by
                // identity is enough.
                return view == @object;
            }

            public View GetItem(int position) {
                return Items[position].CachedView;
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position) {
                var view = GetItem(position);
                // The cached view is added at full size, and the same instance comes back whenever
                // the page is created again.
                container.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
                return view;
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) {
                // Removes the page's own view, since a child's index in the container need not
                // match its page position.
                container.RemoveView((View)@object);
            }
        }
    }
}
