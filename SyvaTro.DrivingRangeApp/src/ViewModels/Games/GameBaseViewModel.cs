/*
 * Runs the shared part of a game screen. It subscribes to game, stroke, live-trajectory and
 * session events, passes measurements and scores to every IGameModel in GameModels, and schedules
 * banners, score cards, shot indicators and leaderboard updates on the MainLane timeline so they
 * play one after another. The order of calls matters: the constructor needs a current game with a
 * template, Initialize subscribes and builds the models, ViewAppearingInitially starts the lane
 * and replays earlier scores, and ViewAppeared fixes the bay start time that later strokes are
 * measured against. A live score for the active player queues its displays behind that stroke's
 * flight event and then moves play on through IGameService. The game ends through a GameOverEvent,
 * which sends activity data in the background and navigates to results, while EndActivity stops
 * stroke listening once per game using static state shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Extensions.EventTimeline;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;
using SyvaTro.AppCore.Extensions.EventTimeline.Lanes;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.GameModels;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.Leaderboard;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Models.Games.TimelineEvents;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Championship;
using SyvaTro.DrivingRangeApp.ViewModels.OutOfBounds;
using Microsoft.Extensions.Logging;
using MvvmCross;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;
    /// <summary>
    /// Abstract base for game screens. It drives the shared MainLane timeline, takes stroke and
    /// score events, and keeps the leaderboard, score card and target overview in step. It also
    /// ends the game and reports results.
    /// </summary>
    public abstract class GameBaseViewModel : BaseMembershipViewModel
    {
        private readonly ILogger<GameBaseViewModel> _logger;
        private readonly ISettingsService _settingsService;
        private readonly ICourseService _courseService;
        private readonly IDebugService _debugService;
        private readonly IPropertyInfoService _propertyInfoService;
        private readonly ITrajectoryService _trajectoryService;
        private readonly IDemoService _demoService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly IsKioskAndroidUseCase _isKioskAndroidUseCase;
        private readonly IUserInteraction _userInteraction;
        /// <summary>
        /// _sessionService and _gameService are protected so game types built on this class can
        /// reach the session, the bay and the current game; the other services are private and used
        /// only inside this class.
        /// </summary>
        protected readonly ISessionService _sessionService;
        protected readonly IGameService _gameService;

        /// <summary>
        /// Stroke launch and final subscriptions are kept here apart from other tokens.
        /// AttachStateManagementEvents can then drop just these and route strokes through
        /// StateManagementEvent instead.
        /// </summary>
        private List<TacSubscriptionToken> _uiEvents = new List<TacSubscriptionToken>();

        /// <summary>
        /// Optional callback invoked from EndActivity and again from the results task in
        /// ShowResultsView, so it can fire on both paths in one game; both calls are
        /// null-conditional.
        /// </summary>
        public Action EndGameCallback { get; set; }

        /// <summary>
        /// Set from outside. When true, the timeline gets extra shot indicator and leaderboard
        /// overlay events, the first player's indicator is added at startup, and score cards last 4
        /// s instead of 5 s.
        /// </summary>
        public bool IsPhone { get; set; }

        /// <summary>
        /// One model per template rendering that GameModelHelper could build, filled in Initialize.
        /// Strokes, live trajectories, scores, targets and bay changes are all passed to every
        /// model in list order.
        /// </summary>
        public List<IGameModel> GameModels { get; set; }

        /// <summary>
        /// The timing properties are virtual so a game type can reshape the timeline. A zero delay
        /// chains an event straight after the one it follows.
        /// </summary>
        protected virtual TimeSpan LeaderBoardAfterScoreCardDelay { get; } = TimeSpan.FromSeconds(0);
        /// <summary>
        /// With the defaults, a round change on a phone holds the leaderboard overlay for 5 s,
        /// starting 1 s after the last queued score display.
        /// </summary>
        protected virtual TimeSpan LeaderBoardOverlayDuration { get; } = TimeSpan.FromSeconds(5);
        /// <summary>
        /// NextRoundDuration and NextPlayerDuration set how long the round banner and the player
        /// banner stay on the lane, 1.5 s and 2.5 s by default.
        /// </summary>
        protected virtual TimeSpan NextRoundDuration { get; } = TimeSpan.FromSeconds(1.5);
        protected virtual TimeSpan NextPlayerDuration { get; } = TimeSpan.FromSeconds(2.5);
        protected virtual TimeSpan LeaderboardOverlayDelay { get; } = TimeSpan.FromSeconds(1);
        /// <summary>
        /// NextRoundDelay is used both as the offset from now when nothing is queued and as the gap
        /// after the anchor event in OnRoundNumberUpdated.
        /// </summary>
        protected virtual TimeSpan NextRoundDelay { get; } = TimeSpan.FromSeconds(0);
        /// <summary>
        /// ShotIndicatorDelay is also used as the gap before the player banner on non-phone devices
        /// in OnActivePlayerChanged, so changing it moves both.
        /// </summary>
        protected virtual TimeSpan ShotIndicatorDelay { get; } = TimeSpan.FromSeconds(0);

        /// <summary>
        /// Ids of live trajectories already running when the view appeared. Shots in this list are
        /// not drawn or scored on this screen.
        /// </summary>
        private List<Guid> _ignoreShots = new List<Guid>();
        
        /// <summary>
        /// Static, so the flag is shared by every instance. Initialize resets it, and EndActivity
        /// then runs its body once per game, however many paths call it.
        /// </summary>
        private static bool _gameEnded = false;

        /// <summary>
        /// Id of the newest live trajectory accepted by OnNewLiveTrajectory. Only
        /// animation-complete events with this id set IsCarryAnimationFinished and
        /// IsTotalAnimationFinished back to true.
        /// </summary>
        private Guid _currentTrajectoryId;
        private GameRenderingType _selectedViewType;
        private ITimelineLane _mainLane;
        private string _roundIndicatorText;
        private string _leaderBoardOverlayRoundText;
        private int _totalRounds;
        private bool _isMenuShowing;
        private string _currentDistanceUnit;
        private string _currentDistanceShortUnit;
        private List<GameTargetOverviewItem> _targetOverviewItems;
        private bool _isDebugEnabled;
        private bool _showNewActivePlayerMessage;
        private bool _showDistanceCounter;
        private bool _hidePhonePlayerIndicator;
        private string _selectedBayName;
        private List<DebugMenuItem> _debugMenuItems;
        private MenuType _selectedMenuType;
        private string _description;
        /// <summary>
        /// Static so GameOverInfo and the ShowGameResults command can reach the last game-over
        /// args. Initialize clears it to null; ShowGameResults dereferences it, so it needs a
        /// GameOverEvent first.
        /// </summary>
        private static GameOverEventArgs _gameOverInfo;

        /// <summary>
        /// Both flags start true, are set false when a new live trajectory is accepted, and return
        /// to true when the carry and total animations of the tracked trajectory complete. They are
        /// protected so game types can read them.
        /// </summary>
        protected bool IsCarryAnimationFinished = true;
        protected bool IsTotalAnimationFinished = true;

        /// <summary>
        /// Takes every service by injection and sets up state that does not depend on the view. It
        /// reads the current game and its template at once, so a game must already be created
        /// before this screen is built.
        /// </summary>
        protected GameBaseViewModel(IMvxNavigationService navigationService,
            ISessionService sessionService,
            IQuavitoEventService eventService,
            ISiteService siteService,
            IGameService gameService,
            ILogger<GameBaseViewModel> logger,
            IDebugSettingsService debugSettingsService,
            ISettingsService settingsService,
            IMeasurementValueService measurementValueService,
            IPropertyInfoService propertyInfoService,
            ITrajectoryService trajectoryService,
            IDebugService debugService,
            IUserInteraction userInteraction,
            IDemoService demoService,
            IErrorHandlingService errorHandlingService,
            INavigationFlowService navigationFlowService,
            ISharedAudioService sharedAudioService,
            IsKioskAndroidUseCase isKioskAndroidUseCase) : base(eventService, navigationService, navigationFlowService)
        {
            _gameService = gameService;
            SiteService = siteService;
            _logger = logger;
            _settingsService = settingsService;
            _sessionService = sessionService;
            // The course service is taken from the site service rather than injected, so the
            // ISiteService passed in must already expose one.
            _courseService = siteService.CourseService;
            _debugService = debugService;
            _userInteraction = userInteraction;
            MeasurementValueService = measurementValueService;
            _propertyInfoService = propertyInfoService;
            _trajectoryService = trajectoryService;
            _demoService = demoService;
            _errorHandlingService = errorHandlingService;
            _isKioskAndroidUseCase = isKioskAndroidUseCase;
            // Distances on game screens are shown un-normalized, and this flag is shared settings
            // state.
            _settingsService.Normalized = false;

            GameModels = new List<IGameModel>();
            AvailableViews = new List<GameView>();
            // Debug state is read once here. SetupDebugMenu adds the Restart Game and Results
            // entries only when it is on, and SendActivityData logs the full payload only in that
            // case.
            IsDebugEnabled = debugSettingsService.IsDebugEnabled;
            SetupDebugMenu(IsDebugEnabled);
            // The CarryActual format info supplies the distance unit texts through its setter;
            // OnUnitsChanged reloads it from the same property name when units change.
            CurrentFormatInfo = _propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual");
            // Description dereferences Template without a null check, so the constructor needs a
            // current game with a template already in place.
            CurrentScoreUnit = _gameService.CurrentGame.Template?.ScoreUnit;
            // Instructions is a function of the round count, so the description text matches the
            // configured NumberOfRounds of the game being shown.
            Description = _gameService.CurrentGame.Template.Instructions.Invoke(_gameService.CurrentGame.NumberOfRounds);
            // The lane is polled every 50 ms by the timer invoker. It only starts in
            // ViewAppearingInitially, and it is stopped on destroy and dispose.
            MainLane = new TimelineLane
            {
                Invoker = new TimerIntervalTimelineInvoker(50)
            };
            // Commands are created once; their lambdas read the current game and the static fields
            // when they run, not when they are created.
            SetupCommands();
        }

        /// <summary>
        /// Stops the timer-driven lane when the view is destroyed so it stops polling; Dispose
        /// stops it again, and both tolerate a null lane.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            if (MainLane?.IsRunning == true)
            {
                MainLane?.Stop();
            }
        }

        /// <summary>
        /// Creates the commands bound by the view. Each one reads the current state at execution
        /// time, so they can be created before any game event arrives.
        /// </summary>
        private void SetupCommands()
        {
            // This needs a GameOverEvent to have arrived first. Before that _gameOverInfo is null.
            ShowGameResults = new MvxCommand(() => { ShowResultsView(_gameOverInfo.DefaultDelay); });
            // Closing every menu goes through the SelectedMenuType setter, which also recomputes
            // whether the phone player indicator is hidden.
            CloseAllOpenMenus = new MvxCommand(() => { SelectedMenuType = MenuType.AllClosed; });
            
            // Asks for confirmation before quitting. On confirm it ends the activity, which does
            // nothing if the game has already ended, then pops navigation to the root; on cancel
            // it only closes the menus.
            QuitGameConfirmationCommand = new MvxAsyncCommand(async () =>
            {
                // A result of 0 is taken as the confirm choice, the first button.
                if (await _userInteraction.ConfirmAsync(string.Empty, Strings.GamesConfirmQuitGameText, Strings.Confirm, Strings.Cancel) == 0)
                {
                    _logger.LogInformation("Quitting game");
                    await EndActivity();
                    // Navigation waits for EndActivity to finish, so stroke listening has stopped
                    // and the end callback has run before the screen is left.
                    await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
                }
                else
                {
                    SelectedMenuType = MenuType.AllClosed;
                }
            });

            // Ends the game at once, with no confirmation, by publishing a GameOverEvent with zero
            // delay. OnGameFinished, filtered by game id, then sends the results and opens the
            // results screen.
            EndGame = new MvxCommand(() =>
            {
                if (_gameService.CurrentGame == null)
                {
                    return;
                }
                
                // The game is marked finished before publishing. Stroke and trajectory handlers
                // check GameFinished, so later shots are dropped.
                _gameService.CurrentGame.GameFinished = true;
                EventService.GetEvent<GameOverEvent>().Publish(new GameOverEventArgs
                {
                    Game = _gameService.CurrentGame,
                    DefaultDelay = TimeSpan.FromMilliseconds(0),
                });
            });
            // The demo command only hands off to IDemoService; any shot it simulates arrives
            // through the normal stroke and trajectory events.
            DemoSimulateShotCommand = new MvxAsyncCommand(DemoSimulateShot);
        }

        /// <summary>
        /// Builds the view picker from the template's renderings, adds a leaderboard entry when not
        /// on a tablet, then selects one view. It only appends to AvailableViews, so each call adds
        /// more entries.
        /// </summary>
        public void UpdateAvailableViews(bool isTablet)
        {
            // Renderings and GameModels are paired by index. Initialize skips models that come
            // back null, which would shift or shorten GameModels against the templates.
            for (var i = 0; i <= _gameService.CurrentGame.Template.GameRenderings.Count - 1; i++)
            {
                var gameModel = GameModels[i];

                var rendering = _gameService.CurrentGame.Template.GameRenderings[i];

                // Rendering type and background image come from the model built for that
                // rendering, while the menu type and title come from the template rendering
                // itself.
                var gameView = new GameView(gameModel.GameRenderingType,
                    rendering.MenuType,
                    gameModel.CourseModel.BackgroundImageUrl, rendering.Title);
                
                AvailableViews.Add(gameView);
            }

            // When not on a tablet, the leaderboard is its own selectable view, using a fixed icon
            // name and the localized leaderboard title.
            if (!isTablet)
            {
                var leaderBoardView = new GameView(GameRenderingType.LeaderBoard,
                    MenuType.LeaderboardViewSelection,
                    "ic_view_selection_leaderboard",
                    Strings.ActivityGameLeaderboardTitle);
                
                AvailableViews.Add(leaderBoardView);
            }
            
            // The second view starts selected. Fewer than two views makes First throw.
            SelectedViewType = AvailableViews.Skip(1).First().GameRenderingType;
            // Refreshes the IsSelected flag on each view and notifies the binding, so the picker
            // shows the chosen view.
            ChangeActiveView();
        }

        /// <summary>
        /// Routes strokes and scores straight to this class and tells the session to start sending
        /// strokes. AttachStateManagementEvents is the other routing; Initialize calls this one.
        /// </summary>
        public void AttachUIEvents()
        {
            // The score subscription goes in EventTokens, not _uiEvents. That keeps it out of the
            // stroke-routing swap, and it is not promoted to LonglifeEventTokens.
            EventTokens.Add(EventService.GetEvent<PlayerScoreUpdatedEvent>()
                .Subscribe(OnPlayerScoreUpdated, ThreadOption.UISafePost));
            // The launch and final handlers are public and are also called from
            // OnStateManagementEvent, which passes the wrapped stroke data through the same
            // checks.
            _uiEvents.Add(EventService.GetEvent<StrokeLaunchEvent>()
                .Subscribe(OnStrokeLaunchEvent, ThreadOption.UISafePost));
            _uiEvents.Add(EventService.GetEvent<StrokeFinalEvent>()
                .Subscribe(OnStrokeFinalEvent, ThreadOption.UISafePost));
            
            // Each stroke token sits in both _uiEvents and LonglifeEventTokens, so
            // AttachStateManagementEvents can dispose it and take it out of both lists.
            foreach (var token in _uiEvents)
            {
                LonglifeEventTokens.Add(token);
            }

            // Unsubscribes from StateManagementEvent so strokes are not handled twice, once
            // directly and once through the state event.
            EventService.GetEvent<StateManagementEvent>().Unsubscribe(OnStateManagementEvent);

            // Stroke listening starts only after the handlers are subscribed, so strokes sent once
            // listening begins already have handlers.
            _sessionService.StartListeningStrokes();
            
            _logger.LogDebug("Attaching UI Events and starting listening to strokes.");
        }

        /// <summary>
        /// Switches stroke delivery to the StateManagementEvent path. The score subscription in
        /// EventTokens is not touched here, and the state event also carries PlayerScoreUpdated, so
        /// scores can then arrive by both routes.
        /// </summary>
        public void AttachStateManagementEvents()
        {
            // Stroke events are disposed and dropped from the long-lived tokens. From here on,
            // strokes reach this class only through OnStateManagementEvent.
            if (_uiEvents != null)
            {
                foreach (var token in _uiEvents)
                {
                    token.Dispose();
                    LonglifeEventTokens.Remove(token);
                }
                _uiEvents.Clear();
            }
            
            // AttachUIEvents unsubscribes this same handler, so calling the two methods in turn
            // switches between the two routings.
            EventService.GetEvent<StateManagementEvent>().Subscribe(OnStateManagementEvent, ThreadOption.UISafePost);
        }
        
        /// <summary>
        /// Sets up subscriptions and builds GameModels. The view lifecycle methods below, and
        /// UpdateAvailableViews, index into or loop over the models created here.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            // Tokens from any earlier run are disposed before new subscriptions are made, so
            // handlers are not registered twice.
            DisposeEvents();
            // Statics are reset here, since a new game screen must not inherit the ended state or
            // the old results.
            _gameEnded = false;
            _gameOverInfo = null;
            // Clearing the session's out-of-bounds flag lets OnOutOfBoundsEvent open its screen
            // for this game; that handler only reads the flag.
            _sessionService.IsOutOfBoundsShowing = false;
            LonglifeEventTokens.Add(EventService.GetEvent<DebugMenuItemsChangedEvent>().Subscribe(OnDebugMenuItemsChanged, ThreadOption.UIInvoke));
            LonglifeEventTokens.Add(EventService.GetEvent<UnitsChangedEvent>().Subscribe(OnUnitsChanged, ThreadOption.UIInvoke));
            LonglifeEventTokens.Add(EventService
                .GetEvent<BayInitializedEvent>()
                .Subscribe(OnBayInitialized, ThreadOption.UISafePost));
            // The filter reads CurrentGame each time it runs. Events from other games are dropped,
            // but a null current game makes the filter throw.
            LonglifeEventTokens.Add(EventService
                .GetEvent<PlayerColorChangedEvent>()
                .Subscribe(OnPlayerColorChanged, ThreadOption.UISafePost, false,
                    i => i.GameId == CurrentGame.GameId));
            // The filter compares the game inside the args, so a game over published for a
            // different game neither sends results nor opens the results screen here.
            LonglifeEventTokens.Add(EventService.GetEvent<GameOverEvent>().Subscribe(OnGameFinished,
                ThreadOption.UISafePost, false, i => i.Game.GameId == CurrentGame.GameId));

            LonglifeEventTokens.Add(EventService.GetEvent<RoundNumberUpdatedEvent>().Subscribe(
                OnRoundNumberUpdated, ThreadOption.UISafePost, false,
                i => i.GameId == CurrentGame.GameId));
            
            LonglifeEventTokens.Add(EventService.GetEvent<ActivePlayerChangedEvent>().Subscribe(
                OnActivePlayerChanged, ThreadOption.UISafePost, false,
                i => i.GameId == CurrentGame.GameId));
            
            // Out-of-bounds events have no filter, so every one reaches the handler, which shows
            // at most one screen at a time.
            LonglifeEventTokens.Add(EventService.GetEvent<OutOfBoundsEvent>()
                .Subscribe(OnOutOfBoundsEvent, ThreadOption.UISafePost));
            // Live trajectory events carry no game id and are not filtered at subscription; each
            // handler checks _ignoreShots and the state of the game itself.
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryEvent>()
                .Subscribe(OnLiveTrajectory, ThreadOption.UISafePost));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryNewEvent>()
                .Subscribe(OnNewLiveTrajectory, ThreadOption.UISafePost));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryCarryAnimationCompletedEvent>()
                .Subscribe(OnLiveTrajectoryCarryFinished, ThreadOption.UISafePost));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryTotalAnimationCompletedEvent>()
                .Subscribe(OnLiveTrajectoryTotalFinished, ThreadOption.UISafePost));
            LonglifeEventTokens.Add(EventService.GetEvent<LiveTrajectoryExpectedCompletionEvent>()
                .Subscribe(OnLiveTrajectoryExpectedCompletionEvent, ThreadOption.UISafePost));

            // Stroke and score routing is attached after the other subscriptions, so game-over and
            // round events are already handled once strokes start to flow.
            AttachUIEvents();
            
            foreach(var rendering in _gameService.CurrentGame.Template.GameRenderings)
            {
                // GetCourseModelForType may return null for a rendering type; such a rendering
                // gets no model.
                var model = GameModelHelper
                    .GetCourseModelForType(rendering.Type,
                    _courseService,
                    _trajectoryService,
                    MeasurementValueService,
                    _propertyInfoService,
                    _logger, _sessionService.GetTitleForTarget);

                if(model != null)
                {
                    GameModels.Add(model);
                }

                // These are written on every pass of the loop. The values don't depend on the
                // rendering, so only the last write counts.
                TotalRounds = CurrentGame.NumberOfRounds;
                CurrentRound = CurrentGame.CurrentRound;
            }

            // The bay label comes from the session's bay; with no bay the name is null before
            // formatting.
            var bay = _sessionService.Bay;
            // A dynamic bay shows a fixed label in place of its name.
            if (bay != null && bay.IsDynamic)
            {
                SelectedBayName = Strings.DynamicBayGrass;
            }
            else
            {
                // The SelectedBayName setter passes the value through
                // StringFormatHelper.FixBayName before storing, so the shown label is the
                // formatted name.
                SelectedBayName = bay?.Name;
            }
        }

        /// <summary>
        /// async void because it is an event handler. A fault in EndActivity cannot be awaited and
        /// goes to the synchronization context.
        /// </summary>
        private async void OnStateManagementEvent(StateManagementEventArgs smea)
        {
            if (smea == null) { return; }
            
            // Stroke and score cases cast Data with as, so a payload of the wrong type arrives as
            // null. The stroke handlers return on null, while the one-argument
            // OnPlayerScoreUpdated reads args.GameId at once.
            switch (smea.Type)
            {
                case StateManagementEventType.StrokeLaunch:
                    OnStrokeLaunchEvent(smea.Data as StrokeWrapper);
                break;
                case StateManagementEventType.StrokeFinal:
                    OnStrokeFinalEvent(smea.Data as StrokeWrapper);
                    break;
                case StateManagementEventType.PlayerScoreUpdated:
                    OnPlayerScoreUpdated(smea.Data as PlayerScoreUpdatedEventArgs);
                    break;
                case StateManagementEventType.SessionEnded:
                case StateManagementEventType.ActivityEnded:
                case StateManagementEventType.ActivityExpiring:
                case StateManagementEventType.SiteDisconnected:
                case StateManagementEventType.SiteDisconnecting:
                case StateManagementEventType.BayChanged:
                    // All of these end the game through EndActivity. The static guard stops
                    // repeats.
                    await EndActivity();
                    break;
                // Reloads, deletions and session initialization are received but need no work on
                // this screen.
                case StateManagementEventType.StrokesReloaded:
                    break;
                case StateManagementEventType.StrokeDeleted:
                    break;
                case StateManagementEventType.SessionInitialized:
                    break;
            }
        }

        /// <summary>
        /// async void handler: the publisher does not see when navigation completes or whether it
        /// fails.
        /// </summary>
        private async void OnOutOfBoundsEvent(OutOfBoundsEventType type)
        {
            // Only one out-of-bounds screen is shown at a time.
            if (_sessionService.IsOutOfBoundsShowing) { return; }
            
            await NavigationService.Navigate<OutOfBoundsViewModel, OutOfBoundsViewModel.OutOfBoundsViewModelParameters>(
                new OutOfBoundsViewModel.OutOfBoundsViewModelParameters { EventType = type });
        }

        /// <summary>
        /// Past score events are re-sent with replay = true. Models rebuild their state, but no
        /// timeline events are added and NextPlayer is not called again.
        /// </summary>
        private void ReplayScoreEvents()
        {
            if(_gameService.PlayerScoreUpdatedEvents == null)
            {
                return;
            }
            
            // Null entries are skipped and the rest replay in stored order. The two-argument
            // overload is called directly, so the game id check of the one-argument overload does
            // not run.
            foreach (var pse in _gameService.PlayerScoreUpdatedEvents.Where(item => item != null))
            {
                OnPlayerScoreUpdated(pse, true);
            }
        }

        /// <summary>
        /// Stores the onboarding parameters. In MvvmCross, Prepare runs before Initialize, so these
        /// are set before any subscription is made.
        /// </summary>
        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            OnboardingParameters = parameter;
        }

        public override void ViewAppearing()
        {
            // Runs on every appearance, not only the first, so the ignored set is taken again each
            // time the screen comes back.
            base.ViewAppearing();
            // Snapshot of trajectories already in flight. Their later events are ignored, so a
            // shot from before this screen cannot score here.
            _ignoreShots = _trajectoryService.RunningLiveTrajectories;
        }

        /// <summary>
        /// Runs once, on the first appearance. Without a current game it returns before the lane is
        /// started, and nothing on the timeline plays.
        /// </summary>
        protected override void ViewAppearingInitially()
        {
            base.ViewAppearingInitially();
            
            if (_gameService.CurrentGame == null)
            {
                return;
            }

            // The lane starts before models and targets are set up, so queued startup events can
            // run right away.
            MainLane?.Start();

            UpdateBay();
            
            foreach (var model in GameModels)
            {
                // Each model is told whether distances are total or carry and given the game
                // before any targets or replayed scores reach it.
                model.UpdateDistanceMode(IsTotalGame);
                model.SetCurrentGame(CurrentGame);
            }
            
            // Targets go to the models first, then to the overview list, which SetTargetInfo
            // searches by id when it builds score cards.
            UpdateTargets(_sessionService.OrderedTargets);
            UpdateTargetOverview(_sessionService.OrderedTargets);
            // Runs after targets are set, so replayed scores are applied to models that already
            // have targets.
            ReplayScoreEvents();
        }

        /// <summary>
        /// Fixes the bay start time once the view is visible; strokes stamped before that moment
        /// are dropped by the stroke and trajectory handlers.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            PrepareGameForStrokes();
        }

        /// <summary>
        /// Startup order on the lane: the round banner, then the active player banner right after
        /// it, then a leaderboard refresh now. On phones a shot indicator also starts now. The
        /// debug log is written even on an early return.
        /// </summary>
        public virtual void RunStartupTimelineEvents()
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nRunStartupTimelineEvents incoming at {DateTime.Now}");
                // The round banner starts now and shows RoundIndicatorText as it stands, which the
                // CurrentRound setter filled during Initialize.
                var nextRoundEvent = new NextRoundTimelineEvent(DateTime.Now, NextRoundDuration, RoundIndicatorText);
                stringBuilder.AppendLine($"\tAdding NextRoundTimelineEvent ({nextRoundEvent.StartTime} - {nextRoundEvent.EndTime}) now");
                MainLane.AddEvent(nextRoundEvent);

                if (CurrentGame.ActivePlayer == null)
                {
                    stringBuilder.AppendLine("\tActivePlayer is null, not doing more...");
                    return;
                }
                
                // StartAnimation is set to null, so the first player banner shows with no entry
                // animation.
                var nextPlayerEvent = new NextPlayerTimelineEvent(NextPlayerDuration, CurrentGame.ActivePlayer.Name.ToUpper(), CurrentGame.ActivePlayer.Color)
                {
                    StartAnimation = null
                };
                stringBuilder.AppendLine($"\tAdding NextPlayerTimelineEvent ({nextRoundEvent.StartTime} - {nextRoundEvent.EndTime}) after NextRoundTimelineEvent");
                // The player banner is chained to the round banner with a zero gap, so it starts
                // when that banner ends.
                MainLane.AddEventAfter(nextPlayerEvent, nextRoundEvent, TimeSpan.Zero, false);

                // LeaderBoardPlayers is set for binding, and the same list goes into the update
                // event, so the bound list and the timeline show the same ranking.
                LeaderBoardPlayers = GenerateLeaderboard();
                var leaderBoardEvent = new LeaderBoardUpdateTimelineEvent(DateTime.Now, LeaderBoardPlayers);
                stringBuilder.AppendLine($"\tAdding LeaderBoardUpdateTimelineEvent ({leaderBoardEvent.StartTime} - {leaderBoardEvent.EndTime}) now");
                MainLane.AddEvent(leaderBoardEvent);

                if (IsPhone)
                {
                    // On phones the active player's shots so far, formatted by the template, are
                    // shown for the current round at startup.
                    var shotIndicatorEvent = new ShotIndicatorTimelineEvent(GetFormattedScoreItems(CurrentGame.ActivePlayer.ScoreItems), CurrentRound);
                    shotIndicatorEvent.StartTime = DateTime.Now;
                    // The end is the start plus EstimatedDuration; Value throws
                    // InvalidOperationException if that has no value.
                    shotIndicatorEvent.EndTime = shotIndicatorEvent.StartTime + shotIndicatorEvent.EstimatedDuration!.Value;
                    stringBuilder.AppendLine($"\tAdding ShotIndicatorTimelineEvent ({shotIndicatorEvent.StartTime} - {shotIndicatorEvent.EndTime}) now");
                    MainLane.AddEvent(shotIndicatorEvent);
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }
        
        /// <summary>
        /// Rebuilds the whole leaderboard so the new color shows, and starts the update now instead
        /// of chaining it behind queued events.
        /// </summary>
        private void OnPlayerColorChanged(PlayerColorChangedEventArgs args)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nOnPlayerColorChanged for PlayerId({args.PlayerId}) and Color(A:{args.Color.A} R:{args.Color.R} G: {args.Color.G} B: {args.Color.B}) incoming at {DateTime.Now}");
                var leaderBoardUpdateEvent = new LeaderBoardUpdateTimelineEvent(GenerateLeaderboard());
                leaderBoardUpdateEvent.StartTime = DateTime.Now;
                leaderBoardUpdateEvent.EndTime = leaderBoardUpdateEvent.StartTime + leaderBoardUpdateEvent.EstimatedDuration!.Value;
                stringBuilder.AppendLine($"\tAdding LeaderBoardUpdateTimelineEvent ({leaderBoardUpdateEvent.StartTime} - {leaderBoardUpdateEvent.EndTime}) now");
                MainLane.AddEvent(leaderBoardUpdateEvent);
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }
        
        private void OnRoundNumberUpdated(RoundNumberUpdatedEventArgs args)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nOnRoundNumberUpdated ({args.RoundNumber}) incoming at {DateTime.Now}");
                // Setting CurrentRound first rewrites RoundIndicatorText and
                // LeaderBoardOverlayRoundText, and the banner below captures the new round text.
                CurrentRound = args.RoundNumber;
                var nextRoundEvent = new NextRoundTimelineEvent(NextRoundDuration, RoundIndicatorText);
                // A snapshot of events is searched, since the lane's own list may change while it
                // runs. The round banner waits for the last queued score card or leaderboard
                // update.
                var afterEvent = MainLane.Events.ToArray().LastOrDefault(e => e is ScoreCardTimelineEvent or LeaderBoardUpdateTimelineEvent);

                if (afterEvent is not null)
                {
                    stringBuilder.AppendLine($"\tFound after event. {afterEvent.GetType().Name} ({afterEvent.StartTime} - {afterEvent.EndTime})");
                }

                // With the defaults and a score card ending at time T, the overlay runs from T+1 s
                // to T+6 s and the round banner follows from T+6 s to T+7.5 s.
                if (IsPhone)
                {
                    // On phones a leaderboard overlay goes between the last score display and the
                    // round banner. It then becomes the anchor for the round banner.
                    var leaderboardOverlayEvent = new LeaderBoardOverlayTimelineEvent(LeaderBoardOverlayDuration);

                    if (afterEvent is null)
                    {
                        // With nothing to wait for, it starts after LeaderboardOverlayDelay
                        // (default 1 s) and lasts LeaderBoardOverlayDuration (default 5 s).
                        leaderboardOverlayEvent.StartTime = DateTime.Now + LeaderboardOverlayDelay;
                        leaderboardOverlayEvent.EndTime = leaderboardOverlayEvent.StartTime + leaderboardOverlayEvent.EstimatedDuration!.Value;
                        stringBuilder.AppendLine($"\tAdding LeaderBoardOverlayTimelineEvent ({leaderboardOverlayEvent.StartTime} - {leaderboardOverlayEvent.EndTime}) now");
                        MainLane.AddEvent(leaderboardOverlayEvent);
                    }
                    else
                    {
                        stringBuilder.AppendLine($"\tAdding LeaderBoardOverlayTimelineEvent ({leaderboardOverlayEvent.StartTime} - {leaderboardOverlayEvent.EndTime}) after {afterEvent.GetType().Name} with delay {LeaderboardOverlayDelay}");
                        MainLane.AddEventAfter(leaderboardOverlayEvent, afterEvent, LeaderboardOverlayDelay);
                    }

                    afterEvent = leaderboardOverlayEvent;
                }

                // With no anchor, meaning not a phone and no queued score card or leaderboard
                // update, the banner starts NextRoundDelay from now, 0 s by default.
                if (afterEvent is null)
                {
                    nextRoundEvent.StartTime = DateTime.Now + NextRoundDelay;
                    nextRoundEvent.EndTime = nextRoundEvent.StartTime + nextRoundEvent.EstimatedDuration!.Value;
                    stringBuilder.AppendLine($"\tAdding NextRoundTimelineEvent ({nextRoundEvent.StartTime} - {nextRoundEvent.EndTime}) now");
                    MainLane.AddEvent(nextRoundEvent);
                }
                else
                {
                    stringBuilder.AppendLine($"\tAdding NextRoundTimelineEvent ({nextRoundEvent.StartTime} - {nextRoundEvent.EndTime}) after {afterEvent.GetType().Name} with delay {NextRoundDelay}");
                    MainLane.AddEventAfter(nextRoundEvent, afterEvent, NextRoundDelay);
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Queues the next player's banner after the latest round, score or leaderboard event, then
        /// a leaderboard refresh after the banner. A player missing from PlayersByRank is skipped.
        /// </summary>
        private void OnActivePlayerChanged(ActivePlayerChangedEventArgs args)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nOnActivePlayerChanged incoming at {DateTime.Now}");
                // The player is looked up by the new id in PlayersByRank; a player missing from
                // that list queues nothing, not even the leaderboard update.
                var newPlayer = _gameService.CurrentGame.PlayersByRank.Find(x => x.PlayerId == args.New);
                
                if (newPlayer == null)
                {
                    stringBuilder.AppendLine($"\tGame Player is null, skipping...");
                    return;
                }
                
                // The round banner and the overlay are anchors here too, so a player change that
                // comes right after a round change waits for them to finish.
                var beforeEvent = MainLane.Events.ToArray().LastOrDefault(e => e is NextRoundTimelineEvent or ScoreCardTimelineEvent or LeaderBoardOverlayTimelineEvent or LeaderBoardUpdateTimelineEvent);

                if (beforeEvent is not null)
                {
                    stringBuilder.AppendLine($"\tFound after event. {beforeEvent.GetType().Name} ({beforeEvent.StartTime} - {beforeEvent.EndTime})");
                }
                
                // The banner shows the player's name upper-cased, in the player's color.
                var nextPlayerEvent = new NextPlayerTimelineEvent(NextPlayerDuration, newPlayer.Name.ToUpper(), newPlayer.Color);

                if (IsPhone)
                {
                    // On phones the new player's shot indicator comes first and the player banner
                    // is chained after it.
                    var shotIndicatorEvent = new ShotIndicatorTimelineEvent(GetFormattedScoreItems(newPlayer.ScoreItems), CurrentRound);

                    if (beforeEvent is null)
                    {
                        shotIndicatorEvent.StartTime = DateTime.Now + ShotIndicatorDelay;
                        shotIndicatorEvent.EndTime = shotIndicatorEvent.StartTime + shotIndicatorEvent.EstimatedDuration!.Value;
                        stringBuilder.AppendLine($"\tAdding ShotIndicatorTimelineEvent ({shotIndicatorEvent.StartTime} - {shotIndicatorEvent.EndTime}) now");
                        MainLane.AddEvent(shotIndicatorEvent);
                    }
                    else
                    {
                        stringBuilder.AppendLine($"\tAdding ShotIndicatorTimelineEvent ({shotIndicatorEvent.StartTime} - {shotIndicatorEvent.EndTime}) after {beforeEvent.GetType().Name} with delay {ShotIndicatorDelay}");
                        MainLane.AddEventAfter(shotIndicatorEvent, beforeEvent, ShotIndicatorDelay);
                    }

                    stringBuilder.AppendLine($"\tAdding NextPlayerTimelineEvent ({nextPlayerEvent.StartTime} - {nextPlayerEvent.EndTime}) after ShotIndicatorTimelineEvent");
                    // No delay argument is passed, so the player banner follows the shot indicator
                    // by the lane's default gap.
                    MainLane.AddEventAfter(nextPlayerEvent, shotIndicatorEvent);
                }
                else
                {
                    if (beforeEvent is null)
                    {
                        // Without an anchor the banner starts ShotIndicatorDelay from now, 0 s by
                        // default, and lasts NextPlayerDuration.
                        nextPlayerEvent.StartTime = DateTime.Now + ShotIndicatorDelay;
                        nextPlayerEvent.EndTime = nextPlayerEvent.StartTime + nextPlayerEvent.EstimatedDuration!.Value;
                        stringBuilder.AppendLine($"\tAdding NextPlayerTimelineEvent ({nextPlayerEvent.StartTime} - {nextPlayerEvent.EndTime}) now");
                        MainLane.AddEvent(nextPlayerEvent);
                    }
                    else
                    {
                        stringBuilder.AppendLine($"\tAdding NextPlayerTimelineEvent ({nextPlayerEvent.StartTime} - {nextPlayerEvent.EndTime}) after {beforeEvent.GetType().Name} with delay {ShotIndicatorDelay}");
                        
                        // An anchor that has already ended cannot be chained after, so the banner
                        // is added at once.
                        if (beforeEvent.DidEnd)
                        {
                            MainLane.AddEvent(nextPlayerEvent);
                        }
                        else
                        {
                            MainLane.AddEventAfter(nextPlayerEvent, beforeEvent, ShotIndicatorDelay);  
                        }
                    }
                }
            
                // The leaderboard is generated when the change is handled, so its IsActive flags
                // follow the game's ActivePlayer at that moment, and it is chained after the
                // player banner.
                var leaderboardUpdateEvent = new LeaderBoardUpdateTimelineEvent(GenerateLeaderboard());
                stringBuilder.AppendLine($"\tAdding LeaderBoardUpdateTimelineEvent ({leaderboardUpdateEvent.StartTime} - {leaderboardUpdateEvent.EndTime}) after NextPlayerTimelineEvent");
                MainLane.AddEventAfter(leaderboardUpdateEvent, nextPlayerEvent);
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        private void OnPlayerScoreUpdated(PlayerScoreUpdatedEventArgs args)
        {
            // Live score events for other games are dropped. The replay path skips this check.
            if (args.GameId != CurrentGame.GameId)
            {
                return;
            }
            
            OnPlayerScoreUpdated(args, false);
        }

        /// <summary>
        /// Every model is updated, even on replay. On a live update only the active player's score
        /// is used. It queues a shot indicator (phones), a score card and a leaderboard refresh,
        /// then moves to the next player.
        /// </summary>
        protected virtual void OnPlayerScoreUpdated(PlayerScoreUpdatedEventArgs args, bool replay)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nOnPlayerScoreUpdated incoming at {DateTime.Now}");
                stringBuilder.AppendLine($"\tUpdating GameModels");
                foreach (var model in GameModels)
                {
                    // Models receive every score, including replayed ones and those for other
                    // players; the checks below guard only the timeline and the turn change.
                    model.PlayerScoreUpdated(args);
                }

                if (!replay)
                {
                    var validatePlayer = args.Player;
                
                    if (validatePlayer == null)
                    {
                        stringBuilder.AppendLine($"\tGame Player is null in event, skipping...");
                        return;
                    }

                    if (_gameService.CurrentGame?.ActivePlayer == null)
                    {
                        stringBuilder.AppendLine($"\tCurrent Game does not have ActivePlayer, skipping...");
                        return;
                    }

                    // A score for anyone but the active player is ignored. Without this a late or
                    // duplicate event would move play on twice.
                    if (_gameService.CurrentGame.ActivePlayer.PlayerId != validatePlayer.PlayerId)
                    {
                        stringBuilder.AppendLine($"\tActivePlayer Id does not match event Player Id ({_gameService.CurrentGame.ActivePlayer.PlayerId} != {validatePlayer.PlayerId}), skipping...");
                        return;
                    }

                    var newLeaderboard = GenerateLeaderboard();
                    // The indicator shows the score items carried in the event args, formatted by
                    // the template, not the player's stored list.
                    var shotIndicatorEvent = new ShotIndicatorTimelineEvent(GetFormattedScoreItems(args.ScoreUpdatedEventArgs.ScoreItems), CurrentRound);
                    var leaderboardUpdateEvent = new LeaderBoardUpdateTimelineEvent(newLeaderboard);
                    // The method is virtual, so a game type may return null; then no card is
                    // queued and the leaderboard is chained to the flight event instead.
                    var scoreCardEvent = CreateScoreCardTimelineEvent(args, newLeaderboard);
                    // The trajectory event has the stroke's id. When it is found and still
                    // running, the score displays wait for the ball animation to finish.
                    var beforeEvent = MainLane.Events.ToArray().FirstOrDefault(e => e.Id == args.ScoreUpdatedEventArgs.StrokeId);
                    // afterEvent starts as the flight event and becomes the score card when one is
                    // queued, so the leaderboard update follows whichever display comes last.
                    var afterEvent = beforeEvent;

                    // True only for a found event that has not ended; an ended flight is handled
                    // like a missing one and everything starts now.
                    if (beforeEvent is {DidEnd: false})
                    {
                        stringBuilder.AppendLine($"\tWe have a TrajectoryTimelineEvent ({beforeEvent.Id}, {beforeEvent.StartTime} - {beforeEvent.EndTime})");
                        
                        if (IsPhone)
                        {
                            stringBuilder.AppendLine($"\t\tAdding ShotIndicatorTimelineEvent ({shotIndicatorEvent.StartTime} - {shotIndicatorEvent.EndTime}) after TrajectoryTimelineEvent");
                            MainLane.AddEventAfter(shotIndicatorEvent, beforeEvent);
                        }

                        if (scoreCardEvent is not null)
                        {
                            stringBuilder.AppendLine($"\t\tAdding ScoreCardTimelineEvent ({scoreCardEvent.StartTime} - {scoreCardEvent.EndTime}) after TrajectoryTimelineEvent");
                            MainLane.AddEventAfter(scoreCardEvent, beforeEvent);
                            afterEvent = scoreCardEvent;
                        }

                        stringBuilder.AppendLine($"\t\tAdding LeaderboardUpdateTimelineEvent ({leaderboardUpdateEvent.StartTime} - {leaderboardUpdateEvent.EndTime}) after {afterEvent.GetType().Name} with delay {LeaderBoardAfterScoreCardDelay}");
                        // With the default zero delay and a flight ending at T, the score card
                        // runs from T to T+5 s (T+4 s on phones) and the leaderboard update starts
                        // when the card ends.
                        MainLane.AddEventAfter(leaderboardUpdateEvent, afterEvent, LeaderBoardAfterScoreCardDelay);
                    }
                    else
                    {
                        stringBuilder.AppendLine($"\tWe do not have a TrajectoryTimelineEvent for Stroke({args.ScoreUpdatedEventArgs.StrokeId}), just adding events now...");
                        
                        // One timestamp is shared so the indicator and the leaderboard start
                        // together. On this path the score card follows the leaderboard, the
                        // reverse of the order used after a flight.
                        var now = DateTime.Now;
                        leaderboardUpdateEvent.StartTime = now;
                        leaderboardUpdateEvent.EndTime = leaderboardUpdateEvent.StartTime + leaderboardUpdateEvent.EstimatedDuration!.Value;

                        if (IsPhone)
                        {
                            shotIndicatorEvent.StartTime = now;
                            shotIndicatorEvent.EndTime = shotIndicatorEvent.StartTime + shotIndicatorEvent.EstimatedDuration!.Value;
                            stringBuilder.AppendLine($"\t\tAdding ShotIndicatorTimelineEvent ({shotIndicatorEvent.StartTime} - {shotIndicatorEvent.EndTime}) now");
                            MainLane.AddEvent(shotIndicatorEvent);
                        }

                        stringBuilder.AppendLine($"\t\tAdding LeaderboardUpdateTimelineEvent ({leaderboardUpdateEvent.StartTime} - {leaderboardUpdateEvent.EndTime}) now");
                        MainLane.AddEvent(leaderboardUpdateEvent);

                        if (scoreCardEvent is not null)
                        {
                            stringBuilder.AppendLine($"\t\tAdding ScoreCardTimelineEvent ({scoreCardEvent.StartTime} - {scoreCardEvent.EndTime}) after LeaderboardUpdateTimelineEvent with delay {LeaderBoardAfterScoreCardDelay}");
                            MainLane.AddEventAfter(scoreCardEvent, leaderboardUpdateEvent, LeaderBoardAfterScoreCardDelay);
                        }
                    }

                    // Play moves to the next player only after the displays are queued. The
                    // leaderboard built above still marks the scoring player as active.
                    _gameService.NextPlayer();
                    stringBuilder.AppendLine($"\tDone {DateTime.Now}");
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Virtual so a game type can build its own ranking; the base ranks the players in
        /// PlayersByRank by PrimaryScore.
        /// </summary>
        protected virtual List<GameLeaderBoardItem> GenerateLeaderboard()
        {
            return CreateLeaderBoard(CurrentGame, CurrentGame.PlayersByRank);
        }

        /// <summary>
        /// Builds the score card: formatted score, message, level, rank, rounded distance, optional
        /// target distance and nearest-target text. The debug log is written even if a step throws.
        /// </summary>
        protected virtual ScoreCardTimelineEvent CreateScoreCardTimelineEvent(PlayerScoreUpdatedEventArgs args, List<GameLeaderBoardItem> leaderBoardItems)
        {
            var stringBuilder = new StringBuilder();
            
            try
            {
                stringBuilder.AppendLine("\n\t\tCreatingScoreCardTimelineEvent");
                var player = args.Player;
                // A null score counts as 0 for the score card.
                var score = args.ScoreUpdatedEventArgs.Score ?? 0;
                var formattedScore = CurrentGame.Template.GetFormattedScore(CurrentGame, score);
                // The message can differ when the event updates an earlier score; the player's
                // stored score items are passed for context.
                var scoreMessage = CurrentGame.Template.GetMessageForScore(score, player.ScoreItems, args.ScoreUpdatedEventArgs is not null && args.ScoreUpdatedEventArgs.UpdateOfPreviousScore);
                // The level is taken from the game's LatestScore together with the score items
                // carried in the event.
                var scoreLevel = CurrentGame.Template.ScoreLevel(CurrentGame.LatestScore, args.ScoreUpdatedEventArgs?.ScoreItems);
                // The rank string, such as T1 or 3, comes from the leaderboard the caller built; a
                // player missing from it gets an empty rank.
                var playerRank = leaderBoardItems?.FirstOrDefault(i => i.PlayerId == player.PlayerId)?.CurrentRankString ?? string.Empty;
                // Rounded half away from zero, so a distance of 152.5 shows as 153.
                var distanceValue = (int)Math.Round(args.ScoreUpdatedEventArgs.Distance, MidpointRounding.AwayFromZero);
                // The rounded whole number is converted to the current display units by
                // FormatDistanceHelper through the measurement service.
                var formattedDistance = FormatDistanceHelper.FormatToDistanceInt(MeasurementValueService, distanceValue).ToString();
                var targetInfo = CurrentGame.Template.GetTargetInfo(args.ScoreUpdatedEventArgs);
                var formattedTargetDistance = string.Empty;

                // A negative DistanceToPin means no target distance, so the text stays empty.
                if (targetInfo is {DistanceToPin: >= 0})
                {
                    var targetDistanceValue = (int)Math.Round(targetInfo.DistanceToPin, MidpointRounding.AwayFromZero);
                    formattedTargetDistance = FormatDistanceHelper.FormatToDistanceInt(MeasurementValueService, targetDistanceValue).ToString();
                }

                stringBuilder.AppendLine($"\t\t\tFormattedScore: {formattedScore}\n\t\t\tFormattedDistance: {formattedDistance}");
                stringBuilder.AppendLine($"\t\t\tUpdateOfPreviousScore: {args.ScoreUpdatedEventArgs.UpdateOfPreviousScore}\n\t\t\tScoreMessage: {scoreMessage}");
                stringBuilder.AppendLine($"\t\t\tScoreLevel: {scoreLevel}\n\t\t\tRank: {playerRank}\n\t\t\tFormattedTargetdistance: {formattedTargetDistance}");
                // The score card is shown for 4 s on phones and 5 s on other devices.
                var scoreCardEvent = new ScoreCardTimelineEvent(TimeSpan.FromSeconds(IsPhone ? 4 : 5), formattedScore,
                    args.ScoreUpdatedEventArgs.UpdateOfPreviousScore, player, scoreMessage, scoreLevel, playerRank,
                    formattedDistance, formattedTargetDistance);
                // Nearest-target text is added only when the game uses targets and the target is
                // in the overview list.
                SetTargetInfo(args.ScoreUpdatedEventArgs, scoreCardEvent, stringBuilder);
                return scoreCardEvent;
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Adds nearest-target text to a score card. The target is found by id in
        /// TargetOverviewItems, so the overview must be built first; a target missing from it
        /// leaves the card without target info.
        /// </summary>
        private void SetTargetInfo(ScoreUpdatedEventArgs args, ScoreCardTimelineEvent scEvent, StringBuilder log)
        {
            if (!UseTargets) { return; }
            var targetInfo = CurrentGame.Template.GetTargetInfo(args);
            if (targetInfo == null) { return; }

            var targetOverviewItem = TargetOverviewItems.FirstOrDefault(x => x.Id.Equals(targetInfo.Id));
            if (targetOverviewItem == null) { return; }

            if(targetInfo.DistanceToPin >= 0)
            {
                // This distance is formatted as a float string with the property info service,
                // unlike the whole-number distance on the card.
                var distance = FormatDistanceHelper.FormatToDistanceFloatString(MeasurementValueService, (float) targetInfo.DistanceToPin, 1, _propertyInfoService);

                // A specific target gets its overview number appended after the distance text;
                // otherwise only the distance is shown. Both keep the overview item's points.
                if (targetInfo.UseSpecificTarget)
                {
                    scEvent.NearestTarget = Strings.GameNearestSpecificTargetString.TranslateFormat("valueAndUnit", distance) + " " +
                                            Strings.GameTargetNameString.TranslateFormat("targetName", targetOverviewItem.TargetNumber);
                    scEvent.NearestTargetPoints = targetOverviewItem.Points;
                }
                else
                {
                    scEvent.NearestTarget = Strings.GameNearestTargetString.TranslateFormat("valueAndUnit", distance);
                    scEvent.NearestTargetPoints = targetOverviewItem.Points;
                }
            }
            
            // The points list joined with " - " is shown with two spaces between values. For
            // example "10 - 5 - 1" becomes "10  5  1".
            scEvent.NearestTargetPoint = targetOverviewItem.PointString.Replace("-", "  ");
            log.AppendLine($"\t\t\tSetting Target info. NearestTarget {scEvent.NearestTarget}, NearestTargetPoints: {scEvent.NearestTargetPoints}, NearestTargetPoint: {scEvent.NearestTargetPoint}");
        }

        /// <summary>
        /// Builds one item per player in the order given, then assigns ranks. The list keeps that
        /// input order; only CurrentRank and CurrentRankString carry the ranking.
        /// </summary>
        private List<GameLeaderBoardItem> CreateLeaderBoard(Game game, IEnumerable<GamePlayer> players)
        {
            var leaderboardItems = players.Select(player =>
            {
                var scoreItems = GetFormattedScoreItems(player.ScoreItems);
                
                // Formatted and raw scores are both stored: the primary score drives ranking and
                // winners, and the raw values are sent in activity data. IsActive compares
                // references, so the active player must be the same GamePlayer instance as the one
                // in the list.
                var leaderboardItem = new GameLeaderBoardItem
                {
                    PlayerId = player.PlayerId,
                    Color = player.Color,
                    Name = player.Name,
                    ShotsPerRound = game.StrokesPerRound,
                    PrimaryScore = CurrentGame.Template.GetPrimaryScore(game, player),
                    SecondaryScore = CurrentGame.Template.GetSecondaryScore(game, player),
                    RawPrimaryScore = CurrentGame.Template.GetRawPrimaryScore(game, player),
                    RawSecondaryScore = CurrentGame.Template.GetRawSecondaryScore(game, player),
                    IsActive = game.ActivePlayer == player,
                    ShotsTaken = player.ScoreItems.Count,
                    ShotsTakenCurrentRound = game.CurrentRoundScoresForPlayer(player).Count,
                    UsesFlagIcon = CurrentGame.Template.GameUsesFlagIcon,
                    CurrentRound = CurrentRound,
                    GameType = CurrentGame.Template.GameType,
                    ScoreUnit = CurrentScoreUnit,
                    ScoreShortUnit = ScoreShortUnit,
                    ScoreItems = scoreItems,
                };

                return leaderboardItem;
            }).ToList();

            // Competition ranking with ties marked by T, highest PrimaryScore first. Scores 30,
            // 30, 20 give T1, T1, 3, stored as CurrentRank 0, 0, 2. The grouping compares
            // PrimaryScore as a value.
            var grouped = leaderboardItems.GroupBy(l => l.PrimaryScore).OrderByDescending(items => items.Key);

            var rank = 0;

            // Each group is one score value, taken from highest to lowest; every item in a group
            // gets the same rank.
            foreach (var sameRankItems in grouped)
            {
                var hasGroup = sameRankItems.Count() > 1;
                
                foreach (var gameLeaderBoardItem in sameRankItems)
                {
                    gameLeaderBoardItem.CurrentRankString = $"{(hasGroup ? "T" : "")}{rank + 1}";
                    gameLeaderBoardItem.CurrentRank = rank;
                }

                // The rank moves on by the group size, so after a two-way tie for first the next
                // group is ranked 3, not 2.
                rank += sameRankItems.Count();
            }

            return leaderboardItems;
        }

        protected override async Task EndActivity()
        {
            // Runs its body once per game. The flag is static and reset only in Initialize.
            if (_gameEnded)
            {
                return;
            }
            
            // The game service ends the game before the flag is set, so if EndGame throws the
            // guard stays open and a later call runs the body again.
            _gameService.EndGame();
            _gameEnded = true;
            _sessionService.StopListeningStrokes();
            // Stroke listening has stopped by the time the callback runs.
            EndGameCallback?.Invoke();
        }

        private void OnGameFinished(GameOverEventArgs args)
        {
            // Results are sent in the background without being awaited. Sending faults are caught
            // and logged inside SendActivityData.
            Task.Run(() => SendActivityData(args));
            // Stored so that GameOverInfo and the ShowGameResults command can reuse the same args
            // later.
            _gameOverInfo = args;
            // Uses the delay carried in the args; EndGame and the debug Results item publish zero,
            // so results then open at once.
            ShowResultsView(args.DefaultDelay); 
        }
        /// <summary>
        /// Menus are closed before the view type changes; the SelectedViewType setter then
        /// recomputes the phone indicator from the view alone, and the view flags are refreshed.
        /// </summary>
        public void SelectView(GameRenderingType selectedViewType)
        {
            SelectedMenuType = MenuType.AllClosed;
            SelectedViewType = selectedViewType;
            ChangeActiveView();
        }

        public void SelectMenu(MenuType selectedMenuType)
        {
            SelectedMenuType = selectedMenuType;
        }

        /// <summary>
        /// The bay start time is adjusted through TMDateTime from UTC. Live trajectory times are
        /// adjusted the same way before they are compared. It also turns on the new-active-player
        /// message, which the first accepted trajectory clears.
        /// </summary>
        private void PrepareGameForStrokes()
        {
            if(CurrentGame != null) 
            { 
                // The bay start time is set once, on first appearance. Strokes at or before it are
                // never counted.
                if(CurrentGame.BayStartTime == default(DateTime))
                {
                    CurrentGame.BayStartTime = TMDateTime.AdjustedTime(DateTime.UtcNow);
                }
            }

            ShowNewActivePlayerMessage = true;
        }

        private void ShowResultsView(TimeSpan delay)
        {
            // Runs off the UI thread after the delay. It stops listening for strokes, then
            // navigates to the championship screen or the normal results screen.
            Task.Run(async () =>
            {
                await Task.Delay(delay);
                // Set before navigating so the game screen is taken off the navigation stack once
                // it is hidden.
                RemoveViewFromNavigatonStackAfterHide = true;

                EndGameCallback?.Invoke();
                _sessionService.StopListeningStrokes();
                
                _logger.LogInformation("Show Game Results");
                // A BullsEyeChampionship template opens a post-game screen with the active
                // player's primary score; every other template opens the results screen with the
                // ranked leaderboard.
                if (CurrentGame.Template is BullsEyeChampionship)
                {
                    var points = CurrentGame.Template.GetPrimaryScore(CurrentGame, CurrentGame.ActivePlayer);
                    await NavigationService.Navigate<BullseyeChampionshipPostGameViewModel,
                        BullseyeChampionshipPostGameViewModel.NavigationParameters>(
                            new BullseyeChampionshipPostGameViewModel.NavigationParameters { Points = points });
                }
                else
                {
                    // The leaderboard is generated at navigation time, after the delay, so it
                    // includes scores that arrived during the wait.
                    await NavigationService.Navigate<GameResultsViewModel, List<GameLeaderBoardItem>>(GenerateLeaderboard());
                }
            });
        }

        private void OnBayInitialized(SyvaTro.Api.Range.Abstractions.Models.Bay obj)
        {
            // UpdateBay returns early without a bay; UpdateTargets runs its own checks, including
            // the bay, so both calls can be reached before the bay is ready.
            UpdateBay();
            UpdateTargets(_sessionService.OrderedTargets);
        }

        /// <summary>
        /// Passes final measurements to the models using the same acceptance test as launches, but
        /// adds nothing to the timeline.
        /// </summary>
        public void OnStrokeFinalEvent(StrokeWrapper stroke)
        {
            var stringBuilder = new StringBuilder();
            try
            {
                stringBuilder.AppendLine($"\nReceived StrokeFinalEvent. Stroke: {stroke?.Id}");
                
                if (stroke == null)
                {
                    stringBuilder.AppendLine("\tStoke is null, skipping...");
                    return;
                }

                if (CurrentGame == null)
                {
                    stringBuilder.AppendLine("\tCurrentGame is null, skipping...");
                    return;
                }

                var localStartTime = stroke.SiteMeasurement.Time;
                // A stroke counts only if it is later than the bay start time, the game has
                // started and it is not finished.
                var bayStartComparison = CurrentGame.BayStartTime.CompareTo(localStartTime);
 
                // Example for the test below: with BayStartTime 10:00:00, a stroke at 10:00:00
                // compares as 0 and is dropped, while one at 10:00:01 compares as -1 and is kept.
                stringBuilder.AppendLine($"\tStroke StartTime: {localStartTime}");
                //Validate that the game is going on! 
                if (CurrentGame.IsStarted && CurrentGame.GameFinished == false && bayStartComparison < 0)
                {
                    stringBuilder.AppendLine("\tUpdating GameModel measurements");
                    //Update the models that is rendering the game
                    foreach (var m in GameModels)
                    { 
                        m.OnMeasurement(stroke);
                    }
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Entry point for a new stroke. After the same null and timing checks as the final
        /// handler, it puts the flight on the lane and sends the measurement to the models.
        /// </summary>
        public void OnStrokeLaunchEvent(StrokeWrapper stroke)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nReceived StrokeLaunchEvent. Stroke: {stroke?.Id}");
                
                if (stroke == null)
                {
                    stringBuilder.AppendLine("\tStoke is null, skipping...");
                    return;
                }

                if (CurrentGame == null)
                {
                    stringBuilder.AppendLine("\tCurrentGame is null, skipping...");
                    return;
                }

                var localStartTime = stroke.SiteMeasurement.Time;
                // The stroke's site measurement time is compared with BayStartTime directly, with
                // no further adjustment.
                var bayStartComparison = CurrentGame.BayStartTime.CompareTo(localStartTime);

                stringBuilder.AppendLine($"\tStroke StartTime: {localStartTime}");
                //Validate that the game is going on! 
                if (CurrentGame.IsStarted && CurrentGame.GameFinished == false && bayStartComparison < 0)
                {
                    stringBuilder.AppendLine("\tAdding TrajectoryTimelineEvent to MainLane");
                    // The trajectory event has the stroke's id. Score updates look it up by that
                    // id to queue the score card after the flight.
                    MainLane.AddEvent(new TrajectoryTimelineEvent(stroke));
                    stringBuilder.AppendLine("\tUpdating GameModel measurements");
                    //Update the models that is rendering the game
                    foreach (var m in GameModels)
                    { 
                        m.OnMeasurement(stroke);
                    }
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Builds the end-of-game report from a fresh leaderboard and sends it through the session
        /// service. It runs in a task started by OnGameFinished; any exception, while building or
        /// sending, is tracked and logged and not rethrown.
        /// </summary>
        private async Task SendActivityData(GameOverEventArgs args)
        {
            try
            {
                var leaderBoardList = GenerateLeaderboard().ToList();

                // The winners are every player who shares the top PrimaryScore. First throws on an
                // empty leaderboard, and the catch below logs it.
                var winners = leaderBoardList
                    .GroupBy(l => l.PrimaryScore)
                    .OrderByDescending(items => items.Key)
                    .First();

                var leaderboard = leaderBoardList
                    .Select(p =>
                    {
                        // Averages use the raw scores. A raw primary score of 30 over 3 rounds and
                        // 12 strokes gives 10 per round and 2.5 per stroke; a divisor of zero or
                        // less gives null.
                        var primaryScore = p.RawPrimaryScore;
                        var secondaryScore = p.RawSecondaryScore;
                        var numberOfRounds = args.Game.NumberOfRounds;
                        var numberOfStrokesPerRound = args.Game.StrokesPerRound;
                        var numberOfStrokes = p.ShotsTaken;
                        // A player with a guest session reports that session. Every other player
                        // is reported as the bay host, on the current session.
                        var guestSession = _sessionService.GuestSessions.FirstOrDefault(gs => gs.PlayerId == p.PlayerId);
                        var isGuest = guestSession != null;
                        var sessionId = isGuest
                            ? guestSession.Session.SessionId
                            : _sessionService.CurrentSession.Session.SessionId;
                        // Every entry reports the bay of the current session, guests included.
                        var bayId = _sessionService.Bay.Id;

                        // SortOrder is the position in the leaderboard list, which follows
                        // PlayersByRank order, not the computed rank. Winner and BayWinner are
                        // both set for each player tied at the top score. Anonymous covers guests,
                        // and the host too when the account is temporary.
                        return new ActivityDataLeaderBoard
                        {
                            Position = p.CurrentRankString,
                            SortOrder = leaderBoardList.IndexOf(p),
                            Winner = winners.Contains(p),
                            BayWinner = winners.Contains(p),
                            Player = new ActivityDataPlayer
                            {
                                Id = p.PlayerId,
                                Nickname = p.Name,
                                IsGuestPlayer = isGuest,
                                IsAnonymous = isGuest || _settingsService.TemporaryAccount,
                                IsBayHost = !isGuest,
                                SessionId = sessionId,
                                BayId = bayId,
                                Color = p.Color
                            },
                            Value1 = primaryScore,
                            Value2 = secondaryScore,
                            Value1PerNumberOfRounds = numberOfRounds <= 0 ? null : primaryScore / (double)numberOfRounds,
                            Value1PerNumberOfStrokes = numberOfStrokes <= 0 ? null : primaryScore / (double)numberOfStrokes,
                            Value2PerNumberOfRounds = numberOfRounds <= 0 ? null : secondaryScore / (double)numberOfRounds,
                            Value2PerNumberOfStrokes = numberOfStrokes <= 0 ? null : secondaryScore / (double)numberOfStrokes,
                            NumberOfRounds = numberOfRounds,
                            NumberOfStrokes = numberOfStrokes,
                            NumberOfStrokesPerRound = numberOfStrokesPerRound,
                            Tags = CurrentGame.Template.Tags
                        };
                    }).ToArray();

                // The winner ids come from the entries flagged above, in leaderboard order.
                var winnerIds = leaderboard.Where(l => l.Winner).Select(l => l.Player.Id).ToArray();

                // Each winner is paired with its bay id; more than one winner marks the game as a
                // tie.
                var bayWinners = leaderboard.Where(l => l.Winner).Select(l => new ActivityDataBayWinner { PlayerId = l.Player.Id, BayId = l.Player.BayId }).ToArray();
                
                // Totals come from the game in the event args, while the distance type and kiosk
                // flag come from this screen and the settings.
                var activityData = new ActivityDataGameMessage
                {
                    SiteConfigurationId = SiteService.SiteConfigurationId,
                    ActivityType = args.Game.Template.GameType,
                    TotalNumberOfStrokes = args.Game.NumberOfStrokes,
                    TotalNumberOfRounds = args.Game.NumberOfRounds,
                    TotalNumberOfStrokesPerRound = args.Game.StrokesPerRound,
                    IsTotalGame = IsTotalGame,
                    DidEndInTie = bayWinners.Length > 1,
                    KioskModeEnabled = _settingsService.KioskMode,
                    WinnerIds = winnerIds,
                    BayWinners = bayWinners,
                    LeaderBoard = leaderboard
                };

                if (IsDebugEnabled)
                {
                    var serialized = JsonConvert.SerializeObject(activityData);
                    _logger.LogDebug($"Sending Activity Data:\n" + serialized);
                }
                
                // ConfigureAwait(false) keeps the rest of this method off the UI context; nothing
                // after the send touches the UI.
                await _sessionService.SendActivityData(activityData).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _errorHandlingService.TrackHandledException(ex);
                _logger.LogError(ex, "Could not send ActivityDataEvent");
            }
        }

        /// <summary>
        /// Copies the service's items into a new list on the main thread, so the binding sees a new
        /// reference. The new list holds only the service's items, without the Restart Game and
        /// Results entries SetupDebugMenu added.
        /// </summary>
        private void OnDebugMenuItemsChanged()
        {
            InvokeOnMainThread(() => { DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems); }, true);
        }

        /// <summary>
        /// Resends targets to the models and reloads the unit texts; the target overview and score
        /// cards already queued keep their old texts.
        /// </summary>
        private void OnUnitsChanged(UnitsChangedEventArgs args)
        {
            UpdateTargets(_sessionService.OrderedTargets);
            CurrentFormatInfo = _propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual");
        }

        /// <summary>
        /// Every game-related property reads the game service on each access, so they follow a game
        /// the service replaces.
        /// </summary>
        public Game CurrentGame => _gameService.CurrentGame;

        public GameOverEventArgs GameOverInfo => _gameOverInfo;

        /// <summary>
        /// False when there is no current game.
        /// </summary>
        public bool UseTargets => _gameService.CurrentGame?.Template.UsesTargets ?? false;
        
        public string GameName => _gameService.CurrentGame?.Template.GameName ?? string.Empty;

        public GamePlayer ActivePlayer => _gameService.CurrentGame.ActivePlayer;

        /// <summary>
        /// Any DistanceType containing "total" in any case means a total-distance game. Any other
        /// value is carry.
        /// </summary>
        protected bool IsTotalGame => _gameService.CurrentGame?.DistanceType.ToLowerInvariant().Contains("total") ?? false;

        /// <summary>
        /// The distance heading follows IsTotalGame: TOTAL for total-distance games and CARRY
        /// otherwise, upper-cased from the localized strings.
        /// </summary>
        public string DistanceTitle => IsTotalGame ? Strings.Total.ToUpper() : Strings.Carry.ToUpper();

        /// <summary>
        /// Set once in the constructor from the template and copied into every leaderboard item.
        /// </summary>
        public string CurrentScoreUnit { get; private set; }

        public bool IsLeaderBoardShowing => SelectedViewType == GameRenderingType.LeaderBoard;

        public string ScoreShortUnit => CurrentGame?.Template?.ScoreShortUnit;

        public string MaxScoreString => CurrentGame?.Template?.MaxScoreString;
        public List<GameView> AvailableViews { get; set; }

        /// <summary>
        /// The setter raises notification and logs on every set, even for the same value. Choosing
        /// the leaderboard hides the phone player indicator; it is virtual so a game type can
        /// override it.
        /// </summary>
        public virtual GameRenderingType SelectedViewType 
        { 
            get => _selectedViewType;
            set
            {
                _selectedViewType = value;
                RaisePropertyChanged(() => SelectedViewType);
                _logger.LogInformation($"Selected ViewType changed {_selectedViewType}");

                HidePhonePlayerIndicator = SelectedViewType == GameRenderingType.LeaderBoard;
                RaisePropertyChanged(() => HidePhonePlayerIndicator);
            }
        }
        
        /// <summary>
        /// The setter is protected so a game type can put in its own lane; the lane started and
        /// stopped here is whatever MainLane holds at that moment.
        /// </summary>
        public ITimelineLane MainLane
        {
            get => _mainLane;
            protected set => SetProperty(ref _mainLane, value);
        }
        
        /// <summary>
        /// Both round texts are written only by the CurrentRound setter.
        /// </summary>
        public string RoundIndicatorText
        {
            get => _roundIndicatorText;
            private set => SetProperty(ref _roundIndicatorText, value);
        }
        
        public string LeaderBoardOverlayRoundText
        {
            get => _leaderBoardOverlayRoundText;
            private set => SetProperty(ref _leaderBoardOverlayRoundText, value);
        }

        public int TotalRounds
        {
            get => _totalRounds;
            private set => SetProperty(ref _totalRounds, value);
        }
        
        public bool IsMenuShowing
        {
            get => _isMenuShowing;
            private set => SetProperty(ref _isMenuShowing, value);
        }

        public string CurrentDistanceUnit
        {
            get => _currentDistanceUnit;
            private set => SetProperty(ref _currentDistanceUnit, value);
        }
        
        public string CurrentDistanceShortUnit
        {
            get => _currentDistanceShortUnit;
            private set => SetProperty(ref _currentDistanceShortUnit, value);
        }

        public List<GameTargetOverviewItem> TargetOverviewItems
        {
            get => _targetOverviewItems;
            set => SetProperty(ref _targetOverviewItems, value);
        }
        
        public bool IsDebugEnabled
        {
            get => _isDebugEnabled;
            set => SetProperty(ref _isDebugEnabled, value);
        }
        
        public bool ShowNewActivePlayerMessage
        {
            get => _showNewActivePlayerMessage;
            set => SetProperty(ref _showNewActivePlayerMessage, value);
        }
        
        public bool ShowDistanceCounter
        {
            get => _showDistanceCounter;
            set => SetProperty(ref _showDistanceCounter, value);
        }

        public bool HidePhonePlayerIndicator
        {
            get => _hidePhonePlayerIndicator;
            set => SetProperty(ref _hidePhonePlayerIndicator, value);
        }
        
        public string SelectedBayName
        {
            get => _selectedBayName;
            private set => SetProperty(ref _selectedBayName, StringFormatHelper.FixBayName(value, false));
        }
        
        public List<DebugMenuItem> DebugMenuItems
        {
            get => _debugMenuItems;
            set => SetProperty(ref _debugMenuItems, value);
        }
        
        public MenuType SelectedMenuType
        {
            get => _selectedMenuType;
            set
            {
                _selectedMenuType = value;
                RaisePropertyChanged(() => SelectedMenuType);
                // The phone player indicator is hidden while any menu is open or while the
                // leaderboard view is selected.
                HidePhonePlayerIndicator = SelectedMenuType != MenuType.AllClosed || SelectedViewType == GameRenderingType.LeaderBoard;
                RaisePropertyChanged(() => HidePhonePlayerIndicator);
            }
        }
        
        public string Description
        {
            get => _description;
            private set => SetProperty(ref _description, value);
        }
        
        /// <summary>
        /// Raises change on every set, with no equality check, so assigning the same list still
        /// refreshes the binding.
        /// </summary>
        public List<GameLeaderBoardItem> LeaderBoardPlayers
        {
            get => _leaderBoardPlayers;
            set
            {
                _leaderBoardPlayers = value;
                RaisePropertyChanged(() => LeaderBoardPlayers);
            }
        }
        
        /// <summary>
        /// Backed by _isTargetOverviewShowing; virtual so a game type can react when the info panel
        /// is toggled.
        /// </summary>
        public virtual bool ShowGameInfo
        {
            get => _isTargetOverviewShowing;
            set
            {
                _isTargetOverviewShowing = value;
                RaisePropertyChanged(() => ShowGameInfo);
            }
        }

        private List<GameLeaderBoardItem> _leaderBoardPlayers;
        private bool _isTargetOverviewShowing;
        private IMeasurementPropertyFormatInfo _currentFormatInfo;

        public IMeasurementPropertyFormatInfo CurrentFormatInfo
        {
            get => _currentFormatInfo;
            set
            {
                _currentFormatInfo = value;
                // Setting this also updates the distance unit texts. A null value throws.
                CurrentDistanceShortUnit = _currentFormatInfo.ShortUnit;
                // The verbose unit text is built for the current UI culture, so it follows the
                // device language.
                CurrentDistanceUnit = _currentFormatInfo.VerboseUnit(2, CultureInfo.CurrentUICulture);
            }
        }

        public int CurrentRound
        {
            // The getter reads the game, while the setter only refreshes the texts. The overlay
            // text shows the round just finished, so round 3 of 5 gives "2/5".
            get => _gameService?.CurrentGame?.CurrentRound ?? 0;
            set
            {
                RoundIndicatorText =
                    $"{Strings.GamesRoundText} {value}/{TotalRounds}";
                LeaderBoardOverlayRoundText =
                    $"{Strings.GamesRoundText} {value - 1}/{TotalRounds}";
                // Example: with TotalRounds 5, setting 1 gives a banner text of "1/5" and an
                // overlay text of "0/5", each after the round label.
                RaisePropertyChanged(() => CurrentRound);
            }
        }
        
        public string ViewText => Strings.MenuViewText;
        public string HomeText => Strings.MenuHomeText;
        public string ChangeViewText => Strings.ChangeViewText;
        public IMvxCommand ShowGameResults { get; private set; }
        public IMvxAsyncCommand QuitGameConfirmationCommand { get; private set; }
        public string GameRulesButtonText => Strings.GameRuleButtonText;

        #region SiteService

        protected ISiteService SiteService { get; private set; }

        #endregion
         
        #region MeasurementValueService

        protected IMeasurementValueService MeasurementValueService { get; private set; }
               
        public IMvxCommand EndGame { get; private set; }
        
        public IMvxCommand DemoSimulateShotCommand { get; private set; }
        
        public IMvxCommand CloseAllOpenMenus { get; private set; }
        #endregion

        /// <summary>
        /// Returns the demo service's task, so the async command finishes when the simulated shot
        /// has been sent.
        /// </summary>
        private Task DemoSimulateShot()
        {
            return _demoService.SimulateShot();
        }
        
        /// <summary>
        /// Starts from a copy of the debug service's items and adds Restart Game and Results. Both
        /// actions resolve IGameService from the IoC container when they run and do nothing without
        /// a current game.
        /// </summary>
        private void SetupDebugMenu(bool isDebugEnabled)
        {
            if (isDebugEnabled)
            {               
                DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems);

                DebugMenuItems.Add(new DebugMenuItem
                {
                    Title = "Restart Game",
                    Action = async v =>
                    {
                        var gameService = Mvx.IoCProvider.Resolve<IGameService>();
                        if (gameService.CurrentGame == null)
                        {
                            return;
                        }

                        // Restarting recreates the same game with a 10 s cancellation limit, then
                        // opens a new screen for its template.
                        await gameService.CreateGame(gameService.CurrentGame, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
                        await gameService.StartGame();

                        RemoveViewFromNavigatonStackAfterHide = true;
                        // Navigates to the view model type named by the template, so the restarted
                        // game may open a different screen class than this one.
                        await NavigationService.Navigate(gameService.CurrentGame.Template.ViewModelType, new ActivityOnboardingParameters());
                    }                        
                    
                });
                    
                DebugMenuItems.Add(new DebugMenuItem
                {
                    Title = "Results",
                    Action = v =>
                    {
                        var gameService = Mvx.IoCProvider.Resolve<IGameService>();
                        if (gameService.CurrentGame == null)
                        {
                            return;
                        }

                        // Results marks the game finished and publishes a zero-delay game over, as
                        // EndGame does, and also marks this screen for removal from the stack
                        // after it hides.
                        gameService.CurrentGame.GameFinished = true;
                        RemoveViewFromNavigatonStackAfterHide = true;
                        EventService.GetEvent<GameOverEvent>().Publish(new GameOverEventArgs
                        {
                            Game = gameService.CurrentGame,
                            DefaultDelay = TimeSpan.FromMilliseconds(0),
                        });
                    },
                });
            }
        }

        /// <summary>
        /// Each view whose type equals SelectedViewType is marked selected and every other view is
        /// cleared; raising AvailableViews makes the view read the list again.
        /// </summary>
        public void ChangeActiveView()
        {
            foreach (var view in AvailableViews)
            {
                view.IsSelected = view.GameRenderingType == SelectedViewType;
            }

            RaisePropertyChanged(() => AvailableViews);
        }


        /// <summary>
        /// Builds one overview row per ordered target: its distance from the bay, the points the
        /// template gives at that distance, and display texts.
        /// </summary>
        private void UpdateTargetOverview(List<Target> orderedTargets)
        {
            if (orderedTargets == null)
            {
                return;
            }
            
            if (!CurrentGame.Template.UsesTargets)
            {
                return;
            }
            
            var targetsOverview = new List<GameTargetOverviewItem>();
            
            var bay = _sessionService.Bay;
            foreach (var target in orderedTargets)
            {
                var distance = target.SiteLocation.DistanceToBay(bay);
                var points = _gameService.CurrentGame.Template.ScoresForTarget(distance).ToList();
                // Points keep the template's order, and the joined string is what SetTargetInfo
                // later reshapes for the score card.
                var pointString = string.Join(" - ", points);
                targetsOverview.Add(new GameTargetOverviewItem
                {
                    Id = target.Id,
                    TargetName = _sessionService.GetTitleForTarget(target.Id),
                    Distance = distance,
                    Title = FormatDistanceHelper.FormatAsRoundedTargetDistance(MeasurementValueService, distance),
                    PointString = pointString,
                    Points = points
                });
            }
            
            // Targets are numbered from 1 in the given order. Score cards use these numbers.
            for (var i = 0; i < targetsOverview.Count; i++)
            {
                targetsOverview[i].TargetNumber = (i + 1).ToString();
            }
            
            TargetOverviewItems = targetsOverview;
        }
        
        /// <summary>
        /// Checks each precondition in turn and logs the one that fails, then passes the targets to
        /// every model on the main thread.
        /// </summary>
        private void UpdateTargets(List<Target> targets)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine("\nUpdateTargets called");
                
                if (targets == null)
                {
                    stringBuilder.AppendLine($"\tNo targets provided...");
                    return;
                }

                if (CurrentGame?.Template == null)
                {
                    stringBuilder.AppendLine($"\tCurrentGame Template is null, skipping...");
                    return;
                }

                if (!CurrentGame.Template.UsesTargets)
                {
                    stringBuilder.AppendLine($"\tCurrentGame Template does not use targets, skipping...");
                    return;
                }

                if (_sessionService?.Bay == null)
                {
                    stringBuilder.AppendLine($"\tSessionService Bay is null, skipping...");
                    return;
                }

                if (GameModels == null)
                {
                    stringBuilder.AppendLine($"\tGameModels is null, skipping...");
                    return;
                }
                
                // Model target updates run on the main thread. Scores seen so far are passed along
                // so models can redraw them.
                InvokeOnMainThread(() =>
                {
                    foreach (var m in GameModels)
                    { 
                        // Null models are skipped. Passing the stored score events lets each model
                        // redraw earlier scores against the new targets.
                        m?.UpdateTargets(targets, _gameService.PlayerScoreUpdatedEvents);
                    }
                }, true);
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Starts tracking a new live trajectory unless it was already running when the view
        /// appeared.
        /// </summary>
        public void OnNewLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nReceived LiveTrajectory {liveTrajectory.Id} for Player {liveTrajectory.Player?.Name} ({liveTrajectory.Player?.Id})");
                
                if (_ignoreShots.Contains(liveTrajectory.Id))
                {
                    stringBuilder.AppendLine("\t_ignoreShots contains liveTrajectory, ignoring...");
                    return;
                }

                if (CurrentGame == null)
                {
                    stringBuilder.AppendLine($"\tCurrentGame ({CurrentGame == null}) is null, ignoring...");
                    return;
                }

                // The tracked id and finished flags are reset before the IsStarted check, so they
                // change even while the game has not started.
                _currentTrajectoryId = liveTrajectory.Id;
                IsCarryAnimationFinished = false;
                IsTotalAnimationFinished = false;
                ShowNewActivePlayerMessage = false;
                
                if (CurrentGame.IsStarted)
                {
                    // The start time comes from the trajectory service by id, not from the
                    // trajectory object.
                    var localStartTime = _trajectoryService.GetLiveTrajectoryLocalStartTime(liveTrajectory.Id);
                    stringBuilder.AppendLine($"\tSetting StartTime to: {localStartTime} and updating GameModels");
                    
                    foreach (var model in GameModels)
                    {
                        model.AddLiveTrajectory(liveTrajectory, localStartTime);
                    }
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Per-update handler. It clears the new-player message for any trajectory, even an ignored
        /// one, then passes on only updates that pass the bay start test.
        /// </summary>
        public void OnLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            if (CurrentGame == null)
            {
                return;
            }

            // The message is hidden as soon as any trajectory update arrives while there is a
            // game.
            if (ShowNewActivePlayerMessage)
            {
                ShowNewActivePlayerMessage = false;
            }

            if (_ignoreShots.Contains(liveTrajectory.Id))
            {
                return;
            }
            
            var localStartTime = _trajectoryService.GetLiveTrajectoryLocalStartTime(liveTrajectory.Id);
            // The start time is shifted the same way BayStartTime is set, so the two can be
            // compared.
            var localStartTimeToDate = TMDateTime.AdjustedTime(localStartTime.ToUniversalTime());

            // We have chosen to NEVER include shots prior to this date
            var bayStartComparison = CurrentGame.BayStartTime.CompareTo(localStartTimeToDate);
            if (CurrentGame.IsStarted && CurrentGame.GameFinished == false && bayStartComparison < 0)
            {
                foreach (var m in GameModels)
                {
                    m.UpdateLiveTrajectory(liveTrajectory);
                }
            }
        }

        public void OnLiveTrajectoryCarryFinished(StrokeWrapper stroke)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendLine($"\nReceived LiveTrajectoryCarryFinished for stroke {stroke?.Id}");

                if (stroke == null || CurrentGame == null)
                {
                    stringBuilder.AppendLine($"\tStroke ({stroke == null}) or CurrentGame ({CurrentGame == null}) is null, ignoring...");
                    return;
                }

                if (_ignoreShots.Contains(stroke.Id))
                {
                    stringBuilder.AppendLine("\t_ignoreShots contains stroke, ignoring...");
                    return;
                }

                // Only the trajectory being tracked sets the finished flags. Models still get the
                // event for every stroke.
                if (stroke.Id == _currentTrajectoryId)
                {
                    stringBuilder.AppendLine("\tStroke Id matches _currentTrajectoryId, setting IsCarryAnimationFinished = true");
                    // Only the tracked trajectory sets the flag; an older trajectory finishing
                    // later leaves it false.
                    IsCarryAnimationFinished = true;
                }

                stringBuilder.AppendLine("\tSending LiveTrajectoryTotalAnimationCompletedEvent events to GameModels");

                // Models are told of completed animations only once the game has started.
                if (CurrentGame.IsStarted)
                {
                    foreach (var m in GameModels)
                    {
                        m.OnLiveTrajectoryCarryAnimationCompletedEvent(stroke);
                    }
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }
        
        public void OnLiveTrajectoryTotalFinished(StrokeWrapper stroke)
        {
            var stringBuilder = new StringBuilder();
            
            try
            {
                stringBuilder.AppendLine($"\nReceived LiveTrajectoryTotalFinished for stroke {stroke?.Id}");
                
                if (stroke == null || CurrentGame == null)
                {
                    stringBuilder.AppendLine($"\tStroke ({stroke == null}) or CurrentGame ({CurrentGame == null}) is null, ignoring...");
                    return;
                }

                if (_ignoreShots.Contains(stroke.Id))
                {
                    stringBuilder.AppendLine("\t_ignoreShots contains stroke, ignoring...");
                    return;
                }

                if (stroke.Id == _currentTrajectoryId)
                {
                    stringBuilder.AppendLine("\tStroke Id matches _currentTrajectoryId, setting IsTotalAnimationFinished = true");
                    IsTotalAnimationFinished = true;
                }

                stringBuilder.AppendLine("\tSending LiveTrajectoryTotalAnimationCompletedEvent events to GameModels");

                if (CurrentGame.IsStarted)
                {
                    foreach (var m in GameModels)
                    {
                        m.OnLiveTrajectoryTotalAnimationCompletedEvent(stroke);
                    }
                }
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        private void OnLiveTrajectoryExpectedCompletionEvent(LiveTrajectoryExpectedCompletionEventArgs args)
        {
            var stringBuilder = new StringBuilder();
            
            try
            {
                stringBuilder.AppendLine($"\nReceived LiveTrajectoryExpectedCompletionEvent for stroke {args.Stroke.Id}");

                // Found by stroke id, the same id the flight event got in OnStrokeLaunchEvent; a
                // stroke with no flight event on the lane is left alone.
                var beforeEvent = MainLane.Events.ToArray().FirstOrDefault(e => e.Id == args.Stroke.Id);

                if (beforeEvent is null)
                {
                    stringBuilder.AppendLine("\tDidn't find event... not setting end time.");
                    return;
                }

                // Example: in a carry game with CarryEndTime at 12:00:03, the flight event now
                // ends at 12:00:04.
                var end = IsTotalGame ? args.TotalEndTime : args.CarryEndTime;
                // The flight event ends one second after the animation's expected end. The flight
                // is chosen by total or carry, by game type, so chained score displays start soon
                // after the ball lands.
                beforeEvent.EndTime = end.AddSeconds(1);
                stringBuilder.AppendLine($"\tFound event, updating EndTime to {beforeEvent.EndTime}");
            }
            finally
            {
                _logger.LogDebug(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Public so the view can clear the drawn trajectories from every model; the timeline lane
        /// is not touched.
        /// </summary>
        public void ClearModelTrajectories()
        {
            _logger.LogDebug("Clearing all GameModel Trajectories");
            
            foreach (var model in GameModels)
            {
                model.Clear();
            }
        }

        /// <summary>
        /// Refreshes the target overview and every model's view for the current bay, then records
        /// the bay as the last one selected.
        /// </summary>
        public void UpdateBay()
        {
            if (_sessionService.Bay == null) { return; }
            
            if (UseTargets)
            {
                UpdateTargetOverview(_sessionService.OrderedTargets);
            }

            foreach (var model in GameModels)
            {
                model.InitializeView(_sessionService.Bay);
            }

            // The record holds the session's bay; where it is stored and whether it expires depend
            // on the kiosk check below.
            var lastSelectedBay = new AutomaticBaySelectionModel()
            {
                Bay = _sessionService.Bay,
            };

            // On kiosk Android the selected bay never expires and is also saved in settings.
            // Elsewhere it expires after 180 minutes.
            if (_isKioskAndroidUseCase.Run())
            {
                lastSelectedBay.CanExpire = false;
                _logger.LogInformation("UpdateBay - New Bay: {Bay}", lastSelectedBay);
                _settingsService.KioskLastSelectedBay = NavigationFlowService.LastSelectedBay = lastSelectedBay;
            }
            else
            {
                // Example: a bay recorded at 14:00 expires at 17:00.
                lastSelectedBay.ExpireDate = DateTimeOffset.Now.AddMinutes(180);
                NavigationFlowService.LastSelectedBay = lastSelectedBay;
            }
        }
        
        /// <summary>
        /// The lane is stopped only on explicit disposal; base disposal runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MainLane?.Stop();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every property change through SetProperty is logged with its old and new values; the
        /// null-conditional covers calls made before _logger is assigned.
        /// </summary>
        protected override bool SetProperty<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            _logger?.LogDebug($"SetProperty [{propertyName} from {storage} to {value}]");
            return base.SetProperty(ref storage, value, propertyName);
        }

        private List<ScoreItem> GetFormattedScoreItems(List<ScoreItem> scoreItems)
        {
            // Copies of the items are returned with the score formatted for display. The
            // update-of-previous-score flag is kept.
            var formattedScoreItems = new List<ScoreItem>();

            foreach (var item in scoreItems)
            {
                // An empty list gives an empty result.
                formattedScoreItems.Add(new ScoreItem(CurrentGame.Template.GetFormattedScore(CurrentGame, item.Value), item.UpdateOfPreviousScore));
            }

            return formattedScoreItems;
        }
    }
}
