using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.CorrelationGuid.Abstractions;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Analytics;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Language;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Models.MessageHandlers;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using Drawing = System.Drawing;
using Microsoft.Extensions.Logging;
using Polly;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Event handlers and public calls share the same mutable state: CurrentGame, the Games list,
    /// _currentTemplate, the score cache and the parked color messages. None of it is locked here,
    /// apart from guest creation, which runs one guest at a time.
    /// </summary>
    public class GameService : BaseService, IGameService
    {
        private readonly ILogger<GameService> _logger;
        private readonly IQuavitoEventService _eventService;
        private readonly ISiteService _siteService;
        private readonly IProfileService _profileService;
        private readonly IUserInteraction _userInteraction;
        private readonly ISettingsService _settingsService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IMeasurementValueService _measurementValueService;
        private readonly ICorrelationGuidService _correlationGuidService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly IPropertyInfoService _propertyInfoService;
        private readonly IProgressHudService _progressHudService;
        private readonly IVirtualGolfService _virtualGolfService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly ILanguageService _languageService;
        private readonly IUnitSystemInfoService _unitSystemInfoService;
        private readonly IsKioskAndroidUseCase _isKioskAndroidUseCase;

        /// <summary>
        /// Stays null until the SessionService property is read for the first time; after that the
        /// property returns the same resolved instance.
        /// </summary>
        private ISessionService _sessionService;
        /// <summary>
        /// The session service is resolved from the IoC container on first use rather than injected
        /// through the constructor.
        /// </summary>
        private ISessionService SessionService => _sessionService ??= Mvx.IoCProvider.Resolve<ISessionService>();

        /// <summary>
        /// Set by the activity-backed CreateGame and cleared on game over, session end and EndGame.
        /// While it is set, every event resolved by activity type uses this template, whatever the
        /// type says.
        /// </summary>
        private IGameTemplate _currentTemplate;
        /// <summary>
        /// Holds one token per subscription, so SubscribeToGameEvents can dispose all of them
        /// before subscribing again.
        /// </summary>
        private readonly List<TacSubscriptionToken> _gameEventTokens = new List<TacSubscriptionToken>();

        /// <summary>
        /// Cache of every PlayerScoreUpdatedEventArgs produced for the current game. It is created
        /// lazily on the first save and set back to null on replay, session end and EndGame.
        /// </summary>
        private BlockingCollection<PlayerScoreUpdatedEventArgs> _playerScoreUpdatedEvents;
        /// <summary>
        /// Correlation ids of ScoreUpdated messages this device sent and of activity messages it
        /// already handled. OnActivityMessage drops any incoming message whose id is already in
        /// this set.
        /// </summary>
        private readonly HashSet<string> _eventCorrelationIds = new HashSet<string>();

        /// <summary>
        /// Stores the dependencies, builds the template list, then subscribes on the publisher
        /// thread. Event handlers look templates up by type, so the templates must exist before the
        /// first event can arrive.
        /// </summary>
        public GameService(ILogger<GameService> logger, IQuavitoEventService eventService, ISiteService siteService, IProfileService profileService, IUserInteraction userInteraction, ISettingsService settingsService, IMvxNavigationService navigationService, IMeasurementValueService measurementValueService, ICorrelationGuidService correlationGuidService, IDebugSettingsService debugSettingsService, IPropertyInfoService propertyInfoService, IPlatformHelperService platformHelperService, IProgressHudService progressHudService, IVirtualGolfService virtualGolfService, IErrorHandlingService errorHandlingService, ILanguageService languageService, IUnitSystemInfoService unitSystemInfoService, IsKioskAndroidUseCase isKioskAndroidUseCase)
        {
            _logger = logger;
            _siteService = siteService;
            _eventService = eventService;
            _profileService = profileService;
            _userInteraction = userInteraction;
            _settingsService = settingsService;
            _navigationService = navigationService;
            _measurementValueService = measurementValueService;
            _correlationGuidService = correlationGuidService;
            _platformHelperService = platformHelperService;
            _debugSettingsService = debugSettingsService;
            _propertyInfoService = propertyInfoService;
            _progressHudService = progressHudService;
            _virtualGolfService = virtualGolfService;
            _errorHandlingService = errorHandlingService;
            _languageService = languageService;
            _unitSystemInfoService = unitSystemInfoService;
            _isKioskAndroidUseCase = isKioskAndroidUseCase;

            InitializeGameTemplates();
            SubscribeToGameEvents(ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Builds the five game templates unless a list already exists and no rebuild is forced. A
        /// forced rebuild creates new template instances. Games created earlier keep references to
        /// the instances they were created with.
        /// </summary>
        private void InitializeGameTemplates(bool forceRebuild = false)
        {
            if (GameTemplates is not null && !forceRebuild)
                return;

            GameTemplates = new List<IGameTemplate>
            {
                new BullsEyeGame(),
                new HitItGame(_measurementValueService, _propertyInfoService, _languageService, _unitSystemInfoService),
                new CaptureTheFlag(_measurementValueService, _propertyInfoService),
                new VirtualGolfPlay(_virtualGolfService, _isKioskAndroidUseCase),
                new VirtualGolfClosestToPin(_virtualGolfService, _isKioskAndroidUseCase)
            };
        }

        /// <summary>
        /// Registers every game event handler. When called with PublisherThread, it also registers
        /// a SessionInitializedEvent handler that calls this method again with UIThread. That
        /// second pass first disposes all tokens, including the SessionInitialized one, so the
        /// switch happens once.
        /// </summary>
        private void SubscribeToGameEvents(ThreadOption threadOption)
        {
            // Disposing the old tokens before adding new ones stops each event from reaching its
            // handler twice after the switch to the UI thread.
            if (_gameEventTokens.Any())
            {
                _gameEventTokens.ForEach(t => t.Dispose());
                _gameEventTokens.Clear();
            }

            // Both the carry and the total animation events lead to stroke evaluation. The two
            // handlers let exactly one of them through, depending on CurrentGame.IsTotalGame().
            _gameEventTokens.Add(_eventService.GetEvent<LiveTrajectoryCarryAnimationCompletedEvent>().Subscribe(async stroke => await OnLiveTrajectoryCarryAnimationCompletedEvent(stroke).ConfigureAwait(false), threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<LiveTrajectoryTotalAnimationCompletedEvent>().Subscribe(async stroke => await OnLiveTrajectoryTotalAnimationCompletedEvent(stroke).ConfigureAwait(false), threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<PlayerJoinedEvent>().Subscribe(OnPlayerJoined, threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<PlayerInvitedEvent>().Subscribe(async invitation => await OnPlayerInvited(invitation).ConfigureAwait(false), threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<PlayerLeftEvent>().Subscribe(OnPlayerLeft, threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<ActivityMessageReceivedEvent>().Subscribe(OnActivityMessage, threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<PlayerBayChangedEvent>().Subscribe(OnPlayerBayChanged, threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<ActivePlayerChangedEvent>().Subscribe(async args => await OnActivePlayerChanged(args).ConfigureAwait(false), threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<SessionEndedEvent>().Subscribe(OnSessionEnded, threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<LanguageDidChangeEvent>().Subscribe(OnLanguageChange, threadOption));
            // A unit change uses the same handler as a language change, so the templates are
            // rebuilt with the new units.
            _gameEventTokens.Add(_eventService.GetEvent<UnitsChangedEvent>().Subscribe(args => OnLanguageChange(), threadOption));
            _gameEventTokens.Add(_eventService.GetEvent<GameOverEvent>().Subscribe(OnGameOver, threadOption));

            // Only the initial publisher-thread pass adds this hook; the UI-thread pass does not,
            // so there is no further re-subscription.
            if (threadOption == ThreadOption.PublisherThread)
            {
                _gameEventTokens.Add(_eventService.GetEvent<SessionInitializedEvent>().Subscribe(() => SubscribeToGameEvents(ThreadOption.UIThread), threadOption));
            }
        }
        /// <summary>
        /// Clearing the template makes later GetOrCreateGame(id, type) lookups fall back to
        /// matching templates by GameType.
        /// </summary>
        private void OnGameOver(GameOverEventArgs args)
        {
            _currentTemplate = null;
        }

        /// <summary>
        /// Games are looked up by GameId with SingleOrDefault, which throws if two entries share an
        /// id, so ids in this list must be unique.
        /// </summary>
        public List<Game> Games { get; } = new();
        public List<IGameTemplate> GameTemplates { get; set; }

        public Game CurrentGame { get; set; }

        /// <summary>
        /// Returns a fresh list copy of the cache, or null when no score has been saved since the
        /// last reset. Callers can enumerate it while new scores are added.
        /// </summary>
        public List<PlayerScoreUpdatedEventArgs> PlayerScoreUpdatedEvents => _playerScoreUpdatedEvents?.ToList();

        /// <summary>
        /// Carry-based games score here, as soon as the carry part of the flight animation
        /// completes.
        /// </summary>
        private async Task OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
        {
            if (CurrentGame.IsTotalGame())
                return;

            await OnEvaluateStroke(stroke).ConfigureAwait(false);
        }

        /// <summary>
        /// Total-distance games wait for the total (carry plus roll) animation before scoring.
        /// </summary>
        private async Task OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke)
        {
            if (!CurrentGame.IsTotalGame())
                return;

            await OnEvaluateStroke(stroke).ConfigureAwait(false);
        }

        /// <summary>
        /// Validates the stroke, rejects strokes measured before the game's bay start time, and
        /// switches to the game named by the stroke's ActivityId when one is set. It then counts
        /// the stroke and, if a player is active, scores it. A loss update is applied and sent
        /// before an improvement update. All steps are logged as one block.
        /// </summary>
        internal async Task OnEvaluateStroke(StrokeWrapper stroke)
        {
            // CurrentGame is read once; later steps use this local, which may be replaced by the
            // game matching the stroke's ActivityId.
            var game = CurrentGame;
            try
            {
                // The prerequisite check reports failure by throwing. Any exception here means the
                // stroke is skipped, and it is logged only at debug level.
                StrokeEvaluator.EnsureStrokePrerequisites(stroke, game);
            }
            catch (Exception e)
            {
                _logger.LogDebug($"\nOnEvaluateStroke()\n{e.Message}, skipping...");
                return;
            }

            // The log is built up in this builder and written once in the finally block, so every
            // early return still produces a single log entry.
            var sb = new StringBuilder();
            sb.AppendLine($"\nOnEvaluateStroke() - Stroke {stroke.Id}");

            try
            {
                var siteTime = stroke.SiteMeasurement.Time;
                var startTime = game.BayStartTime;

                sb.AppendLine($"\tComparing SiteMeasurement Time ({siteTime}) to Bay Start Time ({startTime})");

                // Only strokes for which CheckStrokeTime accepts the site measurement time against
                // the game's BayStartTime are counted. The others are logged as earlier than the
                // bay start.
                if (StrokeEvaluator.CheckStrokeTime(siteTime, startTime))
                {
                    sb.AppendLine("\tSiteMeasurement is newer than Bay Start, OK! Looking up game...");

                    // A stroke tagged with an activity must match a known game, or it is dropped.
                    // A stroke with a blank ActivityId is applied to CurrentGame.
                    if (!string.IsNullOrWhiteSpace(stroke.Stroke.ActivityId))
                    {
                        var activityGame = Games.FirstOrDefault(g => g.GameId == stroke.Stroke.ActivityId);
                        if (activityGame is null)
                        {
                            sb.AppendLine("\tNo games matching ActivityId " + stroke.Stroke.ActivityId + ", skipping...");
                            return;
                        }

                        game = activityGame;
                    }

                    // The stroke is counted before the active-player check, so NumberOfStrokes
                    // also grows for strokes that are not scored.
                    game.NumberOfStrokes++;

                    if (game.ActivePlayer is null)
                    {
                        sb.AppendLine("\tActivePlayer is null, skipping...");
                        return;
                    }

                    // The template can return a loss update, an improvement update, both or
                    // neither. A null part is ignored by EvaluateScoreEvent.
                    var score = GetScoreResult(stroke, game);

                    await EvaluateScoreEvent(stroke, sb, game, score.LossEventArgs, true).ConfigureAwait(false);
                    await EvaluateScoreEvent(stroke, sb, game, score.EventArgs).ConfigureAwait(false);
                }
                else
                {
                    sb.AppendLine("\tSiteMeasurement is before Bay Start, skipping...");
                }
            }
            finally
            {
                _logger.LogDebug(sb.ToString());
            }
        }

        /// <summary>
        /// Scoring uses the stroke's own bay, or the session's bay when the stroke carries none.
        /// The template also receives the site targets, the cached score updates, the distance type
        /// and a copied ranking, so the callback cannot change the list it was given.
        /// </summary>
        private ScoreResult GetScoreResult(StrokeWrapper stroke, Game game)
        {
            var bay = stroke.Bay ?? SessionService.Bay;
            var playerBeforeShot = game.ActivePlayer; // Save this value since the score-callback might change it!

            return game.Template.ScoreFromStroke(stroke, bay, _siteService.Targets, PlayerScoreUpdatedEvents, game.DistanceType, game.PlayersByRank.ToList(), playerBeforeShot);
        }

        /// <summary>
        /// Applies one score update locally and then broadcasts it to the activity. The correlation
        /// id is added to the set before sending, so when the same message returns through
        /// OnActivityMessage it is recognised and not applied a second time.
        /// </summary>
        private async Task EvaluateScoreEvent(StrokeWrapper stroke, StringBuilder sb, Game game, ScoreUpdatedEventArgs args, bool loss = false)
        {
            if (args is null)
                return;

            // The id is derived from the stroke's event id followed by the player id; for event
            // "e1" and player "p2" the input string is "e1p2". A loss update and an improvement
            // update for different players therefore get different ids.
            var correlationId = _correlationGuidService.Create($"{stroke.EventId}{args.PlayerId}", 5).ToString();
            _eventCorrelationIds.Add(correlationId);
            // The local leaderboard is updated before the network send, so this device shows the
            // score even if the send is slow.
            OnScoreUpdated(game, args);
            await SessionService.SendActivityMessage(game.GameId, "ScoreUpdated", args, correlationId).ConfigureAwait(false);
            sb.AppendLine("\tPlayer " + args.PlayerId + " " + (loss ? "lost" : "improved") + " score:");
            sb.AppendLine("\t\t" + args);
        }

        /// <summary>
        /// Color changes received for players who are not yet in the game's player list are parked
        /// here per game and player. OnPlayerJoined applies and removes the entry when that player
        /// joins.
        /// </summary>
        private readonly List<Tuple<Game, PlayerColorChangedMessage>> _colorMessages = new List<Tuple<Game, PlayerColorChangedMessage>>();

        /// <summary>
        /// Takes the ranking before and after running the action and publishes a ranking change
        /// only when the order differs. If [A, B] becomes [B, A], one event goes out with the
        /// triggering player's id. If the order is unchanged, nothing is published. The trigger id
        /// is null when player is null, as in OnPlayerJoined.
        /// </summary>
        private void UpdateLeaderboard(Game game, GamePlayer player, Action<Game, GamePlayer> leaderboardChangeAction)
        {
            var playersBefore = game.PlayersByRank.ToList();

            leaderboardChangeAction(game, player);

            var playersAfter = game.PlayersByRank.ToList();

            // No need to publish LeaderboardRankingChange if the order is the same, but the start point is required
            if (!playersBefore.SequenceEqual(playersAfter))
                _eventService.GetEvent<LeaderboardRankingChangedEvent>().Publish(new LeaderboardRankingChangedEventArgs { Game = game, Before = playersBefore, After = playersAfter, PlayerIdTrigger = player?.PlayerId, GameId = game.GameId });
        }

        /// <summary>
        /// Moves the local player and then each guest, one after another, onto the given bay for
        /// CurrentGame's activity. Guests are associated with their own login. An exception that
        /// escapes the retry policy stops the loop, so guests after it are not moved.
        /// </summary>
        public async Task ChangeBay(Bay bay, CancellationToken cancellationToken = default)
        {
            // A dynamic bay unknown to the site's bay list makes the method return without any
            // server call. Only debug builds show an alert.
            if (bay.IsDynamic && _siteService.Bays.All(b => b.Id != bay.Id))
            {
                if (_debugSettingsService.IsDebugEnabled)
                    _userInteraction.Alert("The dynamic bay does not exists on the server, are you simulating shots?");
                return;
            }

            await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.BayApi.AssociatePlayerWithBayAsync(bay, SessionService.CurrentSession.PlayerId, CurrentGame.GameId, cancellationToken: cancellationToken)).ConfigureAwait(false);

            foreach (var guestSession in SessionService.GuestSessions)
            {
                await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.BayApi.AssociatePlayerWithBayAsync(bay, guestSession.PlayerId, CurrentGame.GameId, guestSession.Login, cancellationToken)).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// Sets _currentTemplate first, so events for this activity id resolve to this template. It
        /// then reuses or creates the Game for the id. If the local player is already in it, only
        /// the color is updated. Otherwise a new joined player is added. Last, it resets the
        /// template settings, sets CurrentGame and broadcasts the local player's color.
        /// </summary>
        private async Task<Game> CreateGame(string id, IGameTemplate template, Color defaultPlayerColor, Bay bay)
        {
            _currentTemplate = template;
            var game = GetOrCreateGame(id, template);
            game.ReplayGame = false;
            game.Template = _currentTemplate;

            var playerId = SessionService.CurrentSession.PlayerId;
            // On a replayed id the local player already exists, and keeping that entry keeps their
            // score items.
            if (game.Players.TryGetValue(playerId, out GamePlayer player))
            {
                player.Color = defaultPlayerColor;
            }
            else
            {
                // A non-temporary account without a loaded profile is logged as critical. The name
                // then falls back to the default first-player text.
                if (!_settingsService.TemporaryAccount && _profileService.Profile is null)
                {
                    _logger.LogCritical("_profileService.Profile is null and we can't set the correct player name (will fallback to Player 1)");
                }

                // The nickname, or the fallback text, is stored in upper case.
                var nickname = _profileService.Profile?.Nickname ?? Strings.GamesPlayerOneText;
                player = new GamePlayer
                {
                    Name = nickname.ToUpper(),
                    HasJoined = true,
                    BayId = bay.Id,
                    Color = defaultPlayerColor,
                    PlayerId = playerId,
                    AddedToBayTime = TMDateTime.AdjustedTime(DateTimeOffset.UtcNow)
                };
                AddPlayer(game, player);
            }

            // Settings are reset before OnLanguageUnitChange so the reset values get the current
            // language and units. The game then takes the template's settings list.
            template.ResetGameSettings();
            template.OnLanguageUnitChange();
            game.GameSettings = template.GameSettings;
            CurrentGame = game;

            // The color is broadcast as an ARGB integer so other devices show the same player
            // color.
            await SessionService.SendActivityMessage(CurrentGame.GameId, "PlayerColorChanged", new PlayerColorChangedMessage { ColorArgb = defaultPlayerColor.ToArgb(), PlayerId = playerId }).ConfigureAwait(false);

            return game;
        }

        /// <summary>
        /// Converts the integer with Color.FromArgb; -65536 (0xFFFF0000) gives opaque red.
        /// </summary>
        public Task<Game> CreateGame(Bay bay, IGameTemplate template, int defaultPlayerColorArgb, CancellationToken cancellationToken = default)
        {
            var playerColor = Drawing.Color.FromArgb(defaultPlayerColorArgb);
            return CreateGame(bay, template, playerColor, cancellationToken);
        }

        /// <summary>
        /// Publishes a game-selected analytics event, then chooses the path by template. Virtual
        /// golf templates get a local dry game with no server activity. Other templates start a
        /// dynamic or fixed bay activity and build the game under the new activity's id.
        /// </summary>
        public async Task<Game> CreateGame(Bay bay, IGameTemplate template, Color defaultPlayerColor, CancellationToken cancellationToken = default)
        {
            _eventService.GetEvent<GameSelectedAnalyticsEvent>().Publish(new GameSelectedAnalyticsEventArgs { GameType = template.GameType });

            bool IsVirtualGolfGame() => template is VirtualGolfPlay || template is VirtualGolfClosestToPin;

            if (!IsVirtualGolfGame())
            {
                if (bay.IsDynamic)
                {
                    await SessionService.StartDynamicBayActivity(bay.Id, "Game", template.GameType, cancellationToken: cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await SessionService.StartFixedBayActivity(bay, "Game", template.GameType, cancellationToken: cancellationToken).ConfigureAwait(false);
                }

                // The game id is the id of the activity just started, which the server-side
                // messages for this game will carry.
                var id = SessionService.CurrentActivity.Id;
                return await CreateGame(id, template, defaultPlayerColor, bay);
            }
            else
            {
                // The dry game's id is the template's GameType, so creating the same virtual golf
                // game again reuses the same Game entry.
                return CreateDryGame(template.GameType, template, defaultPlayerColor, bay);
            }
        }

        /// <summary>
        /// Replays a finished game with the same players. It clears state, scores and the score
        /// cache, then starts a new activity and re-invites guests under the new id. Players and
        /// their colors stay in place.
        /// </summary>
        public async Task CreateGame(Game existingGame, CancellationToken cancellationToken = default)
        {
            existingGame.ReplayGame = true;
            existingGame.GameFinished = false;
            existingGame.IsStarted = false;
            existingGame.ActivePlayer = null;
            existingGame.LatestScore = 0;
            // Dropping the cache means the template's next scoring call sees no updates from the
            // previous round of play.
            _playerScoreUpdatedEvents = null;


            foreach (var kvp in existingGame.Players)
            {
                kvp.Value.ScoreItems.Clear();
            }

            await RedoActivityGame(existingGame, cancellationToken).ConfigureAwait(false);

            
        }
        
        /// <summary>
        /// Builds a local-only game for virtual golf. Any previous players are cleared and a single
        /// player is added, keyed by the profile id or a new GUID. It does not set _currentTemplate
        /// and sends no activity messages.
        /// </summary>
        private Game CreateDryGame(string id, IGameTemplate template, Color defaultPlayerColor, Bay bay)
        {
            var game = GetOrCreateGame(id, template);
            game.ReplayGame = false;
            game.Players.Clear();

            // Without a profile id, each call creates a new random player id.
            string uniqueId = _profileService.Profile?.Id?? Guid.NewGuid().ToString();
            
            var player = new GamePlayer
            {
                Name = _profileService.Profile?.Nickname ?? Strings.GamesPlayerOneText.ToUpper(),
                HasJoined = true,
                BayId = bay.Id,
                Color = defaultPlayerColor,
                PlayerId = uniqueId,
                AddedToBayTime = TMDateTime.AdjustedTime(DateTimeOffset.UtcNow)
            };

            game.Players.TryAdd(uniqueId, player);
            
            template.ResetGameSettings();
            template.OnLanguageUnitChange();
            game.GameSettings = template.GameSettings;
            CurrentGame = game;
            return game;
        }

        /// <summary>
        /// Stops and forgets the current game and its score cache. The template is cleared even
        /// when there is no current game.
        /// </summary>
        public void OnSessionEnded()
        {
            if(CurrentGame is not null)
            {
                CurrentGame.IsStarted = false;
                Games.Remove(CurrentGame);
                CurrentGame = null;
                _playerScoreUpdatedEvents = null;
            }
            
            _currentTemplate = null;
        }

        /// <summary>
        /// Starts a new activity of the same type on the session's current bay and moves the game
        /// to the new id. It then re-broadcasts the local player's color and re-invites the guests.
        /// </summary>
        private async Task RedoActivityGame(Game existingGame, CancellationToken cancellationToken = default)
        {
            _logger.LogDebug("Redo game {GameType} ({GameId}), player count: {PlayersCount}", existingGame.Template.GameType, existingGame.GameId, existingGame.Players.Count);

            // prepare for endSession
            var guestSessions = SessionService.GuestSessions;
            // The guest list and the stored guest tokens are read before the new activity starts.
            // ReinviteGuests needs the old activity to move them.
            var guestSessionTokens = _settingsService.GameGuestSessionTokens;

            // End the old activity and create a new
            var currentGameTemplate = existingGame.Template;
            var currentBay = SessionService.Bay;

            // Remember the old activity so we can replace it for the guest sessions
            var oldActivity = SessionService.CurrentActivity;

            // The new activity is started the same way as in CreateGame: dynamic bays by id, fixed
            // bays by bay object.
            if (currentBay.IsDynamic)
            {
                await SessionService.StartDynamicBayActivity(currentBay.Id, "Game", currentGameTemplate.GameType, cancellationToken: cancellationToken).ConfigureAwait(false);
            }
            else
            {
                await SessionService.StartFixedBayActivity(currentBay, "Game", currentGameTemplate.GameType, cancellationToken: cancellationToken).ConfigureAwait(false);
            }

            // From here on, incoming messages for the new activity id resolve to the same Game
            // object.
            existingGame.GameId = SessionService.CurrentActivity.Id;

            if (existingGame.Players.TryGetValue(SessionService.CurrentSession.PlayerId, out var player))
            {
                await SessionService.SendActivityMessage(existingGame.GameId, "PlayerColorChanged", new PlayerColorChangedMessage
                {
                    ColorArgb = player.Color.ToArgb(),
                    PlayerId = player.PlayerId
                }).ConfigureAwait(false);
            }

            // Reinvite guest sessions

            await ReinviteGuests(existingGame, guestSessions, guestSessionTokens, oldActivity).ConfigureAwait(false);
        }

        /// <summary>
        /// Handles guests who are still players of the game, in AddedToBayTime order. For each one
        /// it replaces the old activity with the new one in the guest session, broadcasts the
        /// guest's color and sends a new invitation. A failed invitation is logged and the loop
        /// goes on. Afterwards the stored guest tokens are re-keyed from the old activity id to the
        /// new one, for example from "A1" to "A2", so DeletePlayer can find them under
        /// CurrentGame.GameId.
        /// </summary>
        private async Task ReinviteGuests(Game existingGame, List<ISessionContainer> guestSessions, Dictionary<string, List<TemporaryToken>> guestSessionTokens, Activity oldActivity)
        {
            // Guest sessions whose player is no longer in the game are left out, so a deleted
            // guest is not re-invited.
            var guestPlayers = guestSessions.Where(p => existingGame.Players.ContainsKey(p.PlayerId)).Select(p => existingGame.Players[p.PlayerId]).OrderBy(p => p.AddedToBayTime);
            foreach (var guestPlayer in guestPlayers)
            {
                var guestSession = guestSessions.FirstOrDefault(s => s.PlayerId == guestPlayer.PlayerId);

                // A guest session with no activity list is still re-colored and re-invited. Only
                // the activity swap is skipped.
                if(guestSession?.Activities != null)
                {
                    if (guestSession.Activities.Contains(oldActivity))
                        guestSession.Activities.Remove(oldActivity);

                    guestSession.Activities.Add(SessionService.CurrentActivity);
                }

                await SessionService.SendActivityMessage(existingGame.GameId, "PlayerColorChanged", new PlayerColorChangedMessage { ColorArgb = guestPlayer.Color.ToArgb(), PlayerId = guestPlayer.PlayerId }).ConfigureAwait(false);

                try
                {
                    await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.InvitationApi.SendInvitationAsync(SessionService.CurrentActivity, guestPlayer.PlayerId)).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"Failed to invite user {guestPlayer.Name} ({guestPlayer.PlayerId}) to activity {SessionService.CurrentActivity.Type} ({SessionService.CurrentActivity.Id})");
                }
            }

            // Move the session tokens to the new activity id so we can find it later (e.g. in DeletePlayer())
            if (guestSessionTokens == null)
                return;

            // If nothing is stored under the old id, the settings are left unchanged.
            if(guestSessionTokens.TryGetValue(oldActivity.Id, out var tokens))
            {
                guestSessionTokens.Remove(oldActivity.Id);
                guestSessionTokens.Add(SessionService.CurrentActivity.Id, tokens);
                _settingsService.GameGuestSessionTokens = guestSessionTokens;
            }
        }

        /// <summary>
        /// Converts the ARGB integer and adds the guest with that color.
        /// </summary>
        public void AddGuestPlayer(string nickName, int playerColorArgb)
        {
            var color = Drawing.Color.FromArgb(playerColorArgb);
            AddGuestPlayer(nickName, color);
        }

        /// <summary>
        /// Adds a guest as an unjoined placeholder with a temporary GUID id on the session's bay
        /// and returns at once. The guest session is created and the invitation sent in the
        /// background. Nothing is added when the session has no bay.
        /// </summary>
        public void AddGuestPlayer(string nickName, Color color)
        {
            if (SessionService?.Bay is null)
                return;

            var player = new GamePlayer
            {
                Color = color,
                Name = nickName.ToUpper(),
                BayId = SessionService.Bay.Id,
                HasJoined = false,
                PlayerId = Guid.NewGuid().ToString()
            };
            AddPlayer(CurrentGame, player);
            // The background task is not awaited. Its errors are handled inside
            // CreateAndInviteGuests.
            Task.Run(() => CreateAndInviteGuests(nickName, player));
        }

        /// <summary>
        /// Static, so guest creation is serialized across every GameService instance: only one
        /// guest is created on the server at a time.
        /// </summary>
        private static readonly SemaphoreSlim _addGuestPlayerLock = new(1, 1);

        /// <summary>
        /// Waits for the guest lock and then creates a guest session. During creation the callback
        /// swaps the placeholder id for the session's player id. It then hooks invite acceptance
        /// and invites the guest to the current activity. Any failure is logged and shown to the
        /// user, and the lock is released in every case.
        /// </summary>
        private async Task CreateAndInviteGuests(string nickName, GamePlayer player)
        {
            try
            {
                _logger.LogDebug("Creating guest session for " + player.Name);

                await _addGuestPlayerLock.WaitAsync().ConfigureAwait(false);
                // While the guest waits for the lock, UpdatePlayerName can rename the placeholder.
                // From here the current name is used, and the original nickname is kept for
                // comparison.
                if (nickName != player.Name)
                {
                    _logger.LogDebug("Guest " + nickName + " did change name to " + player.Name + " while waiting to be added on the server");
                }

                // 1. Create guest session. When successful, a activity is started to notify players on other device
                var container = await SessionService.CreateGuestSessionAsync(CurrentGame.GameId, player.Name, (gameId, playerId) => CreateGuestSessionCallback(player, gameId, playerId)).ConfigureAwait(false);
                // A null container means no session was created for this placeholder, for example
                // when it was removed from the game before the callback ran.
                if (container is null)
                {
                    _logger.LogDebug("Guest " + player.Name + " never got a SessionContainer, it was properly deleted in the process");
                    return;
                }

                _logger.LogDebug("Guest " + player.Name + " got player id: " + container.PlayerId + " and session id: " + container.Session.SessionId);


                // Only guest message handlers raise invite acceptance. With any other handler
                // type, the color and name are not re-sent on acceptance.
                if (container.ActivityRawMessageHandler is GuestActivityMessageHandler guestHandler)
                {
                    // when the guest accepts an event, message it's new name to the session service
                    guestHandler.OnInviteAccepted += async (sender, args) =>
                    {
                        await OnInviteAcceptedEvent(nickName, player, container).ConfigureAwait(false);
                    }; 
                }

                // 2. Invite the guest to the game
                await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.InvitationApi.SendInvitationAsync(SessionService.CurrentActivity, container.PlayerId)).ConfigureAwait(false);
                _logger.LogDebug("Guest " + player.Name + " was invited to the activity: " + SessionService.CurrentActivity.Type + " (" + SessionService.CurrentActivity.Id + ") on bay(s) " + string.Join("; ", SessionService.CurrentActivity.Bays.Select(b => b.Name + " (" + b.Id + ")")));
            }
            catch (Exception e)
            {
                // Nothing awaits this work, so the failure is shown here; the guest stays in the
                // lobby, where it can be deleted.
                _logger.LogError(e, "Failed to create or invite guest " + player.Name);
                await _errorHandlingService.NotifyUserAsync(e, typeof(GameService), showAlert: true).ConfigureAwait(false);
            }
            finally
            {
                _addGuestPlayerLock.Release();
            }
        }

        /// <summary>
        /// When a guest accepts, re-sends their color under the session player id, and also their
        /// name if it changed since creation began. Before joining, the guest's color and name
        /// changes are only stored locally.
        /// </summary>
        private async Task OnInviteAcceptedEvent(string nickName, GamePlayer player, ISessionContainer container)
        {
            await SessionService.SendActivityMessage(CurrentGame.GameId, "PlayerColorChanged", new PlayerColorChangedMessage
            {
                ColorArgb = player.Color.ToArgb(),
                PlayerId = container.PlayerId
            }).ConfigureAwait(false);

            if (nickName != player.Name)
            {
                await SessionService.SendActivityMessage(CurrentGame.GameId, "PlayerNameChanged", new PlayerNameChangedMessage
                {
                    Name = player.Name,
                    PlayerId = container.PlayerId
                }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Re-keys the placeholder player under the guest session's player id and keeps the
        /// temporary id in OldPlayerId. It returns false and changes nothing when the placeholder
        /// is no longer in CurrentGame.
        /// </summary>
        private bool CreateGuestSessionCallback(GamePlayer player, string gameId, string playerId)
        {
            // Replace the player id of the "guest/invited to group play" player with the session
            // container player id. This way we can use the guest sessions rather than the normal ones
            var oldId = player.PlayerId;
            if (!CurrentGame.Players.TryRemove(player.PlayerId, out _))
                return false;

            // OldPlayerId lets DeletePlayer and guest-session lookups still find the player
            // through the temporary id.
            player.PlayerId = playerId;
            player.OldPlayerId = oldId;

            CurrentGame.Players.TryAdd(playerId, player);

            // Listeners that stored the temporary id can swap it for the new one.
            _eventService.GetEvent<PlayerIdChangedEvent>().Publish(new PlayerIdChangedEventArgs { GameId = gameId, New = playerId, Old = oldId });
            return true;
        }

        /// <summary>
        /// Adds a player and announces them. A duplicate id is ignored and publishes nothing. The
        /// joined event is published only for players added as already joined.
        /// </summary>
        private void AddPlayer(Game game, GamePlayer player)
        {
            if (game.Players.TryAdd(player.PlayerId, player))
            {
                _eventService.GetEvent<PlayerListUpdatedEvent>().Publish(new PlayerListUpdatedEventArgs { Added = new List<GamePlayer>() { player }, GameId = game.GameId });
                if (player.HasJoined)
                {
                    _eventService.GetEvent<GamePlayerJoinedEvent>().Publish(player);
                }
            }
        }

        /// <summary>
        /// Invites a player to the current session's activity whose id matches CurrentGame's, with
        /// the default retry policy.
        /// </summary>
        public Task InvitePlayer(string playerId)
        {
            var activity = SessionService.CurrentSession.Activities.FirstOrDefault(a => a.Id == CurrentGame.GameId);
            return DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.InvitationApi.SendInvitationAsync(activity, playerId));
        }

        /// <summary>
        /// Logs every player of the current game with their joined flag and bay time. It returns
        /// quietly when there is no game.
        /// </summary>
        private void DebugPrintPlayers(string prefix)
        {
            if (CurrentGame?.Players?.Values == null)
                return;
            _logger.LogDebug("DebugPrintPlayers " + prefix + ":\n\t" + string.Join("\n\t", CurrentGame.Players.Values.Select(p => $"{p.Name} (joined: {p.HasJoined}, AddToBayTime: {p.AddedToBayTime})")));
        }

        /// <summary>
        /// Returns at once if every player has joined. Otherwise it waits until a bay-change event
        /// finds all players joined, or until the token is cancelled. Cancellation completes the
        /// wait with false instead of throwing, so a lapsed token ends the wait normally.
        /// </summary>
        private async Task WaitForAllGamePlayersToJoin(CancellationToken cancellationToken = default)
        {
            if (CurrentGame.Players.Values.Any(p => !p.HasJoined))
            {
                DebugPrintPlayers("WaitForAllGamePlayersToJoin start");

                var tcs = new TaskCompletionSource<bool>();
                // When no token is given, a 30-second timeout token is used, so the wait cannot
                // last forever.
                if (cancellationToken == default)
                    cancellationToken = new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;
                cancellationToken.Register(() => tcs.TrySetResult(false));

#pragma warning disable CS0618 // Type or member is obsolete
                using (_eventService.GetEvent<GamePlayerBayChangedEvent>().Subscribe((args) =>
#pragma warning restore CS0618 // Type or member is obsolete
                {
                    DebugPrintPlayers(args.Name + " joined");
                    // Each bay change re-checks all players. A single unjoined player keeps the
                    // wait open.
                    if (CurrentGame.Players.Values.All(p => p.HasJoined))
                        tcs.TrySetResult(true);
                }))
                {
                    await tcs.Task;
                }

                DebugPrintPlayers("WaitForAllGamePlayersToJoin end");
            }
        }

        /// <summary>
        /// Shows a progress HUD, waits up to 15 seconds for players to join, and publishes start
        /// analytics. It then broadcasts GameStarted with the bay id and settings, marks the game
        /// started at round 1, starts stroke listening and picks the first player. Any exception is
        /// logged and shown to the user.
        /// </summary>
        public async Task StartGame()
        {
            try
            {
                _progressHudService.Show(Strings.LoadingView_LoadingText);

                // Polly's 15-second timeout supplies the token that ends the join wait.
                await Policy.TimeoutAsync(15).ExecuteAsync((ct) => WaitForAllGamePlayersToJoin(ct), CancellationToken.None).ConfigureAwait(false);

                _eventService.GetEvent<GameStartedAnalyticsEvent>().Publish(new GameStartedAnalyticsEventArgs { GameType = CurrentGame.Template.GameType, DistanceTypeString = CurrentGame.DistanceType, PlayerNumberString = CurrentGame.PlayersByRank.Count.ToString(), RoundNumberString = CurrentGame.NumberOfRounds.ToString(), ReplayGameString = CurrentGame.ReplayGame.ToString() });

                // Each setting is sent as its id mapped to the selected value. Duplicate setting
                // ids would make ToDictionary throw.
                var gameSettings = CurrentGame.GameSettings.ToDictionary(k => k.GameSettingId, v => v.SelectedOption.Value);
                await SessionService.SendActivityMessage(CurrentGame.GameId, nameof(GameStarted), new GameStarted { BayId = SessionService.Bay?.Id, GameSettings = gameSettings }, null, true).ConfigureAwait(false);

                CurrentGame.IsStarted = true;
                CurrentGame.CurrentRound = 1;
                _progressHudService.Dismiss();
                _logger.LogDebug("Game started");

                _sessionService.StartListeningStrokes(); // This does not subscribe to strokes if message listeners has not been set up yet

                // NextPlayer returns early unless IsStarted is true, so it has to run after the
                // flag is set.
                NextPlayer();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to start game");
                await _errorHandlingService.NotifyUserAsync(ex, typeof(GameService), showAlert: true).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Updates a player's bay. When the move takes them onto or off the local player's bay, the
        /// turn is recomputed. Example: the local player is on bay 3 and another moves from 3 to 5.
        /// Before the move they shared the bay and after it they don't, so NextPlayer runs. A move
        /// from 5 to 7 changes nothing for this bay and does not call it.
        /// </summary>
        private void OnPlayerBayChanged(PlayerBayChangedEventArgs args)
        {
            var game = GetOrCreateGame(args.Activity.Id, args.Activity.Type);
            if (game is null)
                return;

            if (!game.Players.TryGetValue(args.Player.Id, out GamePlayer player))
                return;

            // The local player's bay is read before the update. First throws if the local player
            // is not in this game.
            var currentPlayerBayIdBeforeChange = game.Players.First(p => p.Key == SessionService.CurrentSession.PlayerId).Value.BayId;

            var playerLeftBay = player.BayId == currentPlayerBayIdBeforeChange;
            player.BayId = args.Bay?.Id;

            // Only the first known bay time is kept, so moving between bays does not reorder
            // turns.
            if (player.AddedToBayTime == default)
                player.AddedToBayTime = args.EventTimestamp;

            _eventService.GetEvent<GamePlayerBayChangedEvent>().Publish(player);
            if (playerLeftBay != (player.BayId == currentPlayerBayIdBeforeChange))
            {
                NextPlayer();
            }
        }

        /// <summary>
        /// Records a skip type for the player. Unknown ids are ignored.
        /// </summary>
        public void SkipPlayer(string playerId, SkipType skipType)
        {
            if (!CurrentGame.Players.TryGetValue(playerId, out GamePlayer gamePlayer)) return;
            gamePlayer.SkipType = skipType;
        }

        /// <summary>
        /// Makes a known game current again, resumes its guest sessions and picks the next player.
        /// An unknown id does nothing. A resume failure is logged and rethrown, so NextPlayer does
        /// not run.
        /// </summary>
        public async Task ResumeGame(string gameId)
        {
            var existingGame = Games.FirstOrDefault(g => g.GameId == gameId);
            if(existingGame == null) return;
            
            CurrentGame = existingGame;

            try
            {
                await SessionService.ResumeGuestSessions(gameId);
            }
            catch(Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions(nameof(ResumeGame), _logger, e, "session");
                throw;
            }
            
            NextPlayer();
        }

        /// <summary>
        /// Removes a player from the current game. If a guest session matches the player's current
        /// or old id, the session is ended, its access token is removed from the tokens stored
        /// under the current game id and the session is dropped. When the id matches no player, it
        /// is tried as an OldPlayerId. Example: DeletePlayer("tmp") misses, finds the player
        /// re-keyed to "s-42" with OldPlayerId "tmp", and deletes "s-42".
        /// </summary>
        public async Task DeletePlayer(string playerId)
        {
            if (CurrentGame.Players.TryRemove(playerId, out GamePlayer player))
            {
                _logger.LogTrace($"DeletePlayer: Player {player.Name} ({player.PlayerId}) will now be deleted.");
                
                // The old id is checked as well because the session may have been found before or
                // after the re-key.
                var guestSession = SessionService.GuestSessions.FirstOrDefault(s => s.PlayerId == playerId || s.PlayerId == player.OldPlayerId);
                if (guestSession is not null)
                {
                    await DefaultRetryPolicy.ExecuteAsync(() => guestSession.EndSessionAsync()).ConfigureAwait(false);

                    // Remove token
                    var tokens = _settingsService.GameGuestSessionTokens;
                    if (tokens.TryGetValue(CurrentGame.GameId, out var accessTokens))
                    {
                        // Several tokens can match the guest's login token, and all of them are
                        // removed.
                        accessTokens.RemoveAll(token => token.AccessToken == guestSession.Login.Token);
                    }
                    _settingsService.GameGuestSessionTokens = tokens;

                    SessionService.GuestSessions.Remove(guestSession);
                }
                else
                {
                    _logger.LogCritical($"DeletePlayer: No session found for player {player.Name} ({player.PlayerId})");
                }
            }
            else
            {
                _logger.LogCritical($"DeletePlayer: Player with id {playerId} not found.");
                var playerWithOldId = CurrentGame.Players.Values.ToList().FirstOrDefault(p => p.OldPlayerId == playerId);
                if (playerWithOldId is null)
                {
                    return;
                }
                else
                {
                    _logger.LogTrace($"DeletePlayer: Found the player {playerWithOldId.Name} ({playerWithOldId.PlayerId}) on old id {playerWithOldId.OldPlayerId}.");
                    await DeletePlayer(playerWithOldId.PlayerId).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Drops messages whose correlation id was seen before and records new ids. Messages
        /// without a correlation id are always processed. The game is resolved from the activity,
        /// and an unmatched type is ignored. The payload is dispatched by message type, and unknown
        /// types do nothing.
        /// </summary>
        private void OnActivityMessage(ActivityMessageReceivedEventArgs args)
        {
            if (args.CorrelationId != null)
            {
                if (_eventCorrelationIds.Contains(args.CorrelationId))
                {
                    _logger.LogWarning($"Activity message ({args.EventId}) was already handled (CorrelationId: {args.CorrelationId})");
                    return;
                }

                _eventCorrelationIds.Add(args.CorrelationId);
            }

            var game = GetOrCreateGame(args.Activity.Id, args.Activity.Type);
            if (game is null)
                return;

            // The message data is deserialized to an ActivityMessage envelope, and Type chooses
            // how its Payload is deserialized.
            var message = args.Data.ToObject<ActivityMessage>();
            if (message is null)
            {
                _logger.LogWarning($"ActivityMessage does not have a any message data, we have to bail out.");
                return;
            }

            switch (message.Type)
            {
                case "SettingsChanged":
                    OnSettingsChanged(game, message.Payload.ToObject<Dictionary<string, object>>());
                    break;
                case nameof(GameStarted):
                    OnGameStarted(game, message.Payload.ToObject<GameStarted>());
                    break;
                case "ScoreUpdated":
                    OnScoreUpdated(game, message.Payload.ToObject<ScoreUpdatedEventArgs>());
                    break;
                case "PlayerColorChanged":
                    OnPlayerColorChanged(game, message.Payload.ToObject<PlayerColorChangedMessage>());
                    break;
                case "PlayerNameChanged":
                    OnPlayerNameChanged(game, message.Payload.ToObject<PlayerNameChangedMessage>());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For a known player, sets the color and publishes it. For an unknown player, the message
        /// is parked in _colorMessages; a later message for the same game and player overwrites the
        /// parked color, so only the latest color is applied on join.
        /// </summary>
        private void OnPlayerColorChanged(Game game, PlayerColorChangedMessage evt)
        {
            if (!game.Players.TryGetValue(evt.PlayerId, out GamePlayer player))
            {
                var pair = _colorMessages.FirstOrDefault(c => c.Item1.GameId == game.GameId && c.Item2.PlayerId == evt.PlayerId);
                if (pair is not null)
                {
                    pair.Item2.ColorArgb = evt.ColorArgb;
                }
                else
                {
                    _colorMessages.Add(new Tuple<Game, PlayerColorChangedMessage>( game, evt ));
                }

                return;
            }

            player.Color = Drawing.Color.FromArgb(evt.ColorArgb);
            _eventService.GetEvent<PlayerColorChangedEvent>().Publish(new PlayerColorChangedEventArgs { GameId = game.GameId, PlayerId = player.PlayerId, Color = player.Color });
        }

        /// <summary>
        /// Renames a known player and publishes the change. Unknown ids are logged and ignored.
        /// </summary>
        private void OnPlayerNameChanged(Game game, PlayerNameChangedMessage msg)
        {
            if (!game.Players.TryGetValue(msg.PlayerId, out GamePlayer player))
            {
                _logger.LogWarning($"OnPlayerNameChanged - player with id {msg.PlayerId} was not found (wants to change name to {msg.Name})");

                return;
            }

            _logger.LogDebug($"OnPlayerNameChanged - {player.Name} ({player.PlayerId}) is now known as {msg.Name}");
            player.Name = msg.Name;
            _eventService.GetEvent<PlayerNameChangedEvent>().Publish(new PlayerNameChangedEventArgs { GameId = game.GameId, PlayerId = player.PlayerId, Name = msg.Name });
        }
        
        /// <summary>
        /// Applies a score update inside UpdateLeaderboard, so a change in ranking is published.
        /// LatestScore changes only when the update carries a score. Unknown players are logged and
        /// ignored.
        /// </summary>
        private void OnScoreUpdated(Game game, ScoreUpdatedEventArgs args)
        {
            if (!game.Players.TryGetValue(args.PlayerId, out GamePlayer player))
            {
                _logger.LogWarning($"{nameof(OnScoreUpdated)} - player with id {args.PlayerId} was not found");
                return;
            }

            UpdateLeaderboard(game, player, (leaderboardGame, gamePlayer) =>
            {
                if (args.Score.HasValue)
                    game.LatestScore = args.Score.Value;

                SendPlayerScoreUpdated(leaderboardGame, gamePlayer, args);
            });
        }
        /// <summary>
        /// Builds the per-player summary from the current round's score items and the player's
        /// total. For round items worth 3 and 5, RoundScore is 8 and ShotsTakenCurrentRound is 2.
        /// </summary>
        private void SendPlayerScoreUpdated(Game game, GamePlayer player, ScoreUpdatedEventArgs args)
        {
            var scoreItemsForRound = game.CurrentRoundScoresForPlayer(player);
            var playerScoreUpdatedEventArgs = new PlayerScoreUpdatedEventArgs
            {
                GameId = game.GameId,
                Player = player,
                RoundScore = scoreItemsForRound.Select(x => x.Value).Sum(),
                ShotsTakenCurrentRound = scoreItemsForRound.Count,
                TotalScore = player.TotalScore,
                ScoreUpdatedEventArgs = args
            };

            // Saving before publishing lets subscribers that read PlayerScoreUpdatedEvents already
            // see this entry.
            SavePlayerScoreUpdated(playerScoreUpdatedEventArgs);
            _eventService.GetEvent<PlayerScoreUpdatedEvent>().Publish(playerScoreUpdatedEventArgs);
        }

        //Used for returning the List of PlayerScoreUpdatedEventArgs and caching them
        private void SavePlayerScoreUpdated(PlayerScoreUpdatedEventArgs args)
        {
            // BlockingCollection's Add is thread-safe, so concurrent score updates can be appended
            // without extra locking.
            _playerScoreUpdatedEvents ??= new BlockingCollection<PlayerScoreUpdatedEventArgs>();
            _playerScoreUpdatedEvents.Add(args);
        }

        /// <summary>
        /// A GameStarted message from another device marks the game started and applies the
        /// sender's settings. It does not set the round or pick a player.
        /// </summary>
        private void OnGameStarted(Game game, GameStarted gameStart)
        {
            game.IsStarted = true;
            OnSettingsChanged(game, gameStart.GameSettings);
        }

        /// <summary>
        /// Replaces the game's whole settings list with one setting per received key and value.
        /// Settings not in the message are dropped.
        /// </summary>
        private void OnSettingsChanged(Game game, Dictionary<string, object> settingsDict)
        {
            var settingsList = settingsDict.Select(pair => GameSettingFactory.GameSettingFromKey(pair.Key, pair.Value)).ToList();
            game.GameSettings = settingsList;
        }


        /// <summary>
        /// Makes sure the invitee exists in the game as an unjoined player. If the invitee is the
        /// local player, it fetches the incoming invitations, asks the user to accept or reject,
        /// and navigates to bay selection when accepted.
        /// </summary>
        private async Task OnPlayerInvited(Invitation obj)
        {
            var game = GetOrCreateGame(obj.Activity.Id, obj.Activity.Type);
            if (game == null)
                return;

            // Make sure the new player is added to the game
            if (!game.Players.ContainsKey(obj.To.Id))
            {
                var player = new GamePlayer { PlayerId = obj.To.Id, Name = obj.To.Nickname, HasJoined = false};
                AddPlayer(game, player);
            }

            // Something that only the invited should do
            if (obj.To.Id == SessionService.CurrentSession.PlayerId)
            {
                var invitations = await DefaultRetryPolicy.ExecuteAsync(() => SessionService.CurrentSession.GetIncomingInvitationsAsync()).ConfigureAwait(false);
                // First throws if the server's incoming invitations do not include this invitation
                // id.
                var invitation = invitations.First(i => i.Id == obj.Id);

                var message = $"You have been invited to {game.Template.GameName} by {obj.From.Nickname}";
                var accepted = await _userInteraction.ConfirmAsync(message, "Game Invitation", "Accept", "Reject").ConfigureAwait(false);

                var result = await GetInvitationResult(invitation, accepted);
                if (result != null)
                    await _navigationService.Navigate<BaySelectionViewModel, ActivityOnboardingParameters>(result).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Ok accepts the invitation and records the activity id. It makes the invited game current
        /// and returns onboarding parameters whose action selects the bay and associates the player
        /// with it. Cancel declines. Any other result sends nothing. Every path except Ok returns
        /// null, which means no navigation.
        /// </summary>
        private async Task<ActivityOnboardingParameters> GetInvitationResult(Invitation invitation, UserInteractionResultType accepted)
        {
            if (accepted == UserInteractionResultType.Ok)
            {
                await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.InvitationApi.AcceptAsync(invitation)).ConfigureAwait(false);
                _settingsService.CurrentActivityId = invitation.Activity.Id;
                // The accepted game becomes this device's game, as a created or resumed one does.
                CurrentGame = GetOrCreateGame(invitation.Activity.Id, invitation.Activity.Type);

                // The activity type and the view to open afterwards both come from the template of
                // the game just made current.
                return new ActivityOnboardingParameters
                {
                    ActivityType = ActivityTypeId.TypeFromTemplate(CurrentGame.Template),
                    NavigateToViewModelOnDone = CurrentGame.Template.ViewModelType,
                    Activity = invitation.Activity, // Pass activity through as-is!
                    SessionServiceAction = async (_, bay, __) =>
                    {
                        await SessionService.SetCurrentBay(bay).ConfigureAwait(false);
                        await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.BayApi.AssociatePlayerWithBayAsync(bay, SessionService.CurrentSession.PlayerId, invitation.Activity.Id)).ConfigureAwait(false);
                        return true;
                    }
                };
            }
            else if (accepted == UserInteractionResultType.Cancel)
            {
                await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.InvitationApi.DeclineAsync(invitation)).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Returns the existing game for the id, or creates one with the template's current
        /// settings and adds it to Games.
        /// </summary>
        public Game GetOrCreateGame(string id, IGameTemplate template)
        {
            var game = Games.SingleOrDefault(g => g.GameId == id);
            if (game != null)
                return game;

            // The new game shares the template's settings list rather than copying it.
            game = new Game { Template = template, GameId = id, GameSettings = template.GameSettings };
            Games.Add(game);
            return game;
        }

        /// <summary>
        /// Returns null when there is no current template and no template matches the type. Every
        /// event handler treats null as "not a game" and ignores the event.
        /// </summary>
        private Game GetOrCreateGame(string id, string type)
        {
            // Use the template from the game. This is important to do since multiple templates can run the same activity type (ex: Game).
            var template = _currentTemplate ?? GameTemplates.FirstOrDefault(t => t.GameType == type);
            if (template is null)
                return null;

            return GetOrCreateGame(id, template);
        }

        /// <summary>
        /// Adds the player if unknown and applies any parked color, all inside UpdateLeaderboard
        /// with no trigger player. It then marks the player joined with the current adjusted time
        /// and publishes the joined event. A new player is added unjoined, so AddPlayer does not
        /// publish the joined event and exactly one joined event goes out per call.
        /// </summary>
        private void OnPlayerJoined(PlayerJoinedEventArgs args)
        {
            var game = GetOrCreateGame(args.Activity.Id, args.Activity.Type);
            if (game is null)
            {
                return;
            }


            UpdateLeaderboard(game, null, (leaderboardGame, gamePlayer) =>
            {
                if (!leaderboardGame.Players.TryGetValue(args.Player.Id, out var player ))
                {
                    var newName = args.Player.Nickname;
                    // On a temporary account, the first player in an empty game gets the default
                    // first-player name instead of the server nickname.
                    if (!leaderboardGame.Players.Any() && _settingsService.TemporaryAccount)
                        newName = Strings.GamesPlayerOneText;
                    player = new GamePlayer { Name = newName.ToUpper(), PlayerId = args.Player.Id };
                    AddPlayer(leaderboardGame, player);
                }

                var oldColorMessage = _colorMessages.FirstOrDefault(cm => cm.Item1.GameId == leaderboardGame.GameId && cm.Item2.PlayerId == player.PlayerId);
                if (oldColorMessage != null)
                {
                    _colorMessages.Remove(oldColorMessage);
                    OnPlayerColorChanged(game, oldColorMessage.Item2);
                }

                // The join time is overwritten even for a known player, which moves them behind
                // earlier joiners in turn order.
                player.HasJoined = true;
                player.AddedToBayTime = TMDateTime.AdjustedTime(DateTimeOffset.UtcNow);
                _logger.LogDebug($"OnPlayerJoined {player.Name} ({player.PlayerId}): {player.AddedToBayTime.ToString()}");
                _eventService.GetEvent<GamePlayerJoinedEvent>().Publish(player);
            });
        }

        /// <summary>
        /// Removes the leaving player inside UpdateLeaderboard so a ranking change is published,
        /// then publishes the removal and recomputes the turn. Unknown games and players are
        /// ignored.
        /// </summary>
        private void OnPlayerLeft(PlayerLeftActivityEventArgs args)
        {
            var game = GetOrCreateGame(args.Activity.Id, args.Activity.Type);
            if (game is null)
                return;

            if (!game.Players.TryGetValue(args.Player.Id, out GamePlayer player))
                return;

            UpdateLeaderboard(game, player, (_, _) =>
            {
                game.Players.TryRemove(args.Player.Id, out _);
            });
            _eventService.GetEvent<PlayerListUpdatedEvent>().Publish(new PlayerListUpdatedEventArgs() { Removed = new List<GamePlayer>() { player } });

            NextPlayer();
        }

        /// <summary>
        /// Stores the new color locally and broadcasts it under CurrentGame's id only for joined
        /// players. A guest who has not joined gets the color sent when they accept the invitation.
        /// The send is not awaited.
        /// </summary>
        public void UpdatePlayerColor(Game game, string playerId, Color color)
        {
            if (game is null)
                return;
            if (!game.Players.TryGetValue(playerId, out GamePlayer player))
                return;

            if (player is null)
                return;

            player.Color = color;

            if (!player.HasJoined)
            {
                _logger.LogDebug($"{nameof(UpdatePlayerColor)} - the player {player.Name} did not join the game yet, so the color change will be handled later");
                return;
            }

            SessionService.SendActivityMessage(CurrentGame.GameId, "PlayerColorChanged", new PlayerColorChangedMessage { ColorArgb = color.ToArgb(), PlayerId = playerId });
        }

        /// <summary>
        /// Stores the new name locally and broadcasts it only for joined players. Guest creation
        /// and invite acceptance compare the original nickname with this stored name and send the
        /// change then. The send is not awaited.
        /// </summary>
        public void UpdatePlayerName(Game game, string playerId, string name)
        {
            if (game is null)
                return;
            if (!game.Players.TryGetValue(playerId, out GamePlayer player))
                return;

            if (player is null)
                return;

            player.Name = name;

            if (!player.HasJoined)
            {
                _logger.LogDebug($"{nameof(UpdatePlayerName)} - the player {name} did not join the game yet, so the nickname change will be handled later");
                return;
            }

            SessionService.SendActivityMessage(CurrentGame.GameId, "PlayerNameChanged", new PlayerNameChangedMessage { Name = name, PlayerId = playerId });
        }

        /// <summary>
        /// Leaves the server activity matching the current game when the current session lists it.
        /// Local game state is left untouched.
        /// </summary>
        public async Task LeaveGame()
        {
            if (CurrentGame is null)
                return;

            var activity = SessionService.CurrentSession.Activities.FirstOrDefault(a => a.Id == CurrentGame.GameId);

            if(activity is not null)
                await DefaultRetryPolicy.ExecuteAsync(() => _siteService.RangeClient.ActivityApi.LeaveActivityAsync(activity)).ConfigureAwait(false);
        }

        /// <summary>
        /// Wrapper that gives Polly's timeout a delegate taking the cancellation token.
        /// </summary>
        private async Task EndActivity(CancellationToken ct) => await SessionService.EndActivity(ct);

        /// <summary>
        /// Marks the game stopped, removes it from Games and publishes quit analytics while
        /// CurrentGame is still set. It then ends the activity within 10 seconds and shuts down
        /// each guest session still running: end the session, disconnect, dispose its handlers and
        /// remove it. Errors from ending or disconnecting a guest are logged and the loop
        /// continues. Finally the game, the score cache and the template are cleared.
        /// </summary>
        public async Task EndGame()
        {
            if (CurrentGame is not null)
            {
                CurrentGame.IsStarted = false;
                // ReplayGame is reset before the analytics event, so that event reports it as
                // False.
                CurrentGame.ReplayGame = false;
                Games.Remove(CurrentGame);

                _eventService.GetEvent<GameQuitAnalyticsEvent>().Publish(new GameQuitAnalyticsEventArgs { GameType = CurrentGame.Template.GameType, DistanceTypeString = CurrentGame.DistanceType, PlayerNumberString = CurrentGame.PlayersByRank.Count.ToString(), RoundNumberString = CurrentGame.NumberOfRounds.ToString(), QuitRoundNumberString = CurrentGame.CurrentRound.ToString(), ReplayGameString = CurrentGame.ReplayGame.ToString() });

                await Policy.TimeoutAsync(10).ExecuteAsync((ct) => EndActivity(ct), CancellationToken.None).ConfigureAwait(false);

                // The loop runs over a copy because guest sessions are removed from the collection
                // inside it.
                foreach (var guestSession in SessionService.GuestSessions.ToList())
                {
                    // Continue till next guest session if current session has ended
                    if (guestSession.Session is null || guestSession.Session.HasEnded)
                        continue;

                    try
                    {
                        // Retry is the outer policy and the 10-second timeout the inner one, so
                        // each attempt is limited separately.
                        await Policy.WrapAsync(DefaultRetryPolicy, Policy.TimeoutAsync(10)).ExecuteAsync((ct) => guestSession.EndSessionAsync(ct), CancellationToken.None).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Could not end guest session");
                    }

                    // Kill the websocket if it's still alive
                    try
                    {
                        await DefaultRetryPolicy.ExecuteAsync(() => guestSession.DisconnectAsync()).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Could not disconnect the guest websocket");
                    }

                    // Both message handlers are disposed before the session is dropped from the
                    // list.
                    guestSession.SessionMessageHandler.TryToDispose();
                    guestSession.ActivityRawMessageHandler.TryToDispose();
                    SessionService.GuestSessions.Remove(guestSession);
                }

                CurrentGame = null;
                _playerScoreUpdatedEvents = null;
            }
            _currentTemplate = null;
        }

        /// <summary>
        /// Returns false while the active player is part-way through the current round. With
        /// StrokesPerRound 3, 0 or 3 shots allow a change and 1 or 2 block it.
        /// </summary>
        private bool ActivePlayerCanChangeRound(Game game, StringBuilder sb)
        {
            if (game.ActivePlayer != null)
            {
                var playerShotsOnCurrentRound = game.CurrentRoundScoresForPlayer(game.ActivePlayer).Count;
                if (playerShotsOnCurrentRound > 0 && playerShotsOnCurrentRound < game.StrokesPerRound)
                {
                    sb.AppendLine($"\tNot changing round. Shots current round: {playerShotsOnCurrentRound} Strokes per round: {game.StrokesPerRound}");
                    return false; // Player probably closed the computer and is not expected to hit his rest of the shots during this round
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses whose turn it is on the local player's bay once a game is started and not
        /// finished. When no player is left, the game is marked finished and GameOverEvent is
        /// published. Otherwise the round is updated and, if the player differs,
        /// ActivePlayerChangedEvent is published. Exceptions are tracked with the game name and
        /// round, and the log is written at error or debug level.
        /// </summary>
        public void NextPlayer()
        {
            var sb = new StringBuilder();
            sb.AppendLine("\nNextPlayer()");

            Exception exception = null;

            try
            {
                var game = CurrentGame;
                sb.AppendLine($"\tGame({game?.GetHashCode()}) IsStarted: {game?.IsStarted} Finished: {game?.GameFinished} ActivePlayer: {game?.ActivePlayer?.Name} - {game?.ActivePlayer?.PlayerId}");

                // Games that are not started or already finished keep their active player.
                if (game is null ||
                    !game.IsStarted ||
                    game.GameFinished)
                    return;
                
                if (!ActivePlayerCanChangeRound(game, sb))
                    return;
                
                // Only players sharing the local player's bay take turns on this device.
                var bayPlayers = game.PlayersOnSameBayAs(SessionService.CurrentSession.PlayerId);
                int nextRoundNumber = 0;
                var nextPlayer = FindNextPlayer(sb, game, bayPlayers, ref nextRoundNumber);

                if (nextPlayer is null)
                {
                    sb.AppendLine("\tNo next player. Game over.");
                    game.GameFinished = true;
                    _eventService.GetEvent<GameOverEvent>().Publish(new GameOverEventArgs
                    {
                        Game = game,
                    });
                    return;
                }

                var roundChange = ChangeRound(sb, game, bayPlayers, nextRoundNumber, nextPlayer);

                // Reference comparison; when the same player continues, ChangeRound's
                // single-player notice is the only turn event.
                if (game.ActivePlayer != nextPlayer)
                {
                    var oldGamePlayerId = game.ActivePlayer?.PlayerId;
                    game.ActivePlayer = nextPlayer;
                    _eventService.GetEvent<ActivePlayerChangedEvent>().Publish(new ActivePlayerChangedEventArgs { Old = oldGamePlayerId, New = nextPlayer.PlayerId, GameId = game.GameId, RoundChange = roundChange });
                    sb.AppendLine("\tPlayer change. Old: " + oldGamePlayerId + " New: " + nextPlayer.PlayerId);
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                sb.AppendLine("\tGot Exception!!");
                _errorHandlingService.TrackHandledException(ex, new Dictionary<string, string>
                {
                    {"Game", CurrentGame.Template.GameName},
                    {"CurrentRound", CurrentGame.CurrentRound.ToString()}
                });
            }
            finally
            {
                if (exception is not null)
                {
                    _logger.LogError(exception, sb.ToString());
                }
                else
                {
                    _logger.LogDebug(sb.ToString());
                }                
            }
        }

        /// <summary>
        /// Publishes a round change when the chosen round differs from the current one and reports
        /// whether the active player also changes. On a one-player bay, an ActivePlayerChanged with
        /// the same old and new id is also published, because NextPlayer publishes nothing when the
        /// player stays the same.
        /// </summary>
        private bool ChangeRound(StringBuilder sb, Game game, List<GamePlayer> bayPlayers, int nextRoundNumber, GamePlayer nextPlayer)
        {
            bool roundChange = nextRoundNumber != game.CurrentRound;
            bool playerChange = game.ActivePlayer != nextPlayer;

            if (roundChange)
            {
                roundChange = true;
                game.CurrentRound = nextRoundNumber;
                _eventService.GetEvent<RoundNumberUpdatedEvent>().Publish(new RoundNumberUpdatedEventArgs { RoundNumber = game.CurrentRound, GameId = game.GameId, PlayerChange = playerChange });
                if (bayPlayers.Count == 1)
                {
                    _eventService.GetEvent<ActivePlayerChangedEvent>().Publish(new ActivePlayerChangedEventArgs { Old = bayPlayers.First().PlayerId, New = bayPlayers.First().PlayerId, GameId = game.GameId, RoundChange = roundChange });
                    sb.AppendLine("\tOnly one player on bay. Changing active player to same.");
                }

                sb.AppendLine($"\tRound change! Next Round number: {nextRoundNumber}");
            }

            return roundChange;
        }

        /// <summary>
        /// First looks for a player part-way through the current round; the earliest added wins.
        /// Otherwise it scans rounds from the first. In each round it picks, among players with
        /// fewer items than the round's quota, the one with most items, and breaks ties by earliest
        /// AddedToBayTime. Null means every player has filled all rounds.
        /// </summary>
        private static GamePlayer FindNextPlayer(StringBuilder sb, Game game, List<GamePlayer> bayPlayers, ref int nextRoundNumber)
        {
            var nextPlayer = bayPlayers.Where(p =>
            {
                var shotsOnRound = game.CurrentRoundScoresForPlayer(p).Count;
                return shotsOnRound > 0 && shotsOnRound < game.StrokesPerRound;
            }).OrderBy(p => p.AddedToBayTime).FirstOrDefault();
            
            if (nextPlayer is not null)
            {
                // The round comes from the player's total items. With StrokesPerRound 3 and 4
                // items, 4 / 3 = 1 in integer division, plus 1 gives round 2.
                nextRoundNumber = (nextPlayer.ScoreItems.Count / game.StrokesPerRound) + 1;
                sb.AppendLine($"\tNext Player is: {nextPlayer.Name} - {nextPlayer.PlayerId}. Next round number: {nextRoundNumber}");
            }
            else
            {
                int round = 0;
                while (round < game.NumberOfRounds)
                {
                    // Example with StrokesPerRound 3 and two rounds: A has 3 items and B has 0.
                    // Round one's quota is 3, so only B qualifies and plays round 1. Once both
                    // have 3, round one has no one and round two's quota of 6 admits both, so the
                    // earlier arrival goes first.
                    GamePlayer p = bayPlayers
                        .Where(p => p.ScoreItems.Count < ((round + 1) * game.StrokesPerRound))
                        .OrderByDescending(p => p.ScoreItems.Count)
                        .ThenBy(p => p.AddedToBayTime)
                        .FirstOrDefault();
                    if (p is not null)
                    {
                        nextPlayer = p;
                        nextRoundNumber = round + 1;
                        sb.AppendLine($"\tNext Player is: {nextPlayer.Name} - {nextPlayer.PlayerId}. Next round number: {nextRoundNumber}");
                        break;
                    }
                    round++;
                }
            }

            return nextPlayer;
        }

        /// <summary>
        /// Tells the bay which player now shoots, only for events of the current game with a
        /// non-blank new id. Retry is the outer policy, with a 10-second timeout per attempt. A
        /// final failure is only logged.
        /// </summary>
        private async Task OnActivePlayerChanged(ActivePlayerChangedEventArgs args)
        {
            if (string.IsNullOrWhiteSpace(args.New))
                return;

            if (args.GameId != CurrentGame.GameId)
                return;

            try
            {
                var timeout = Policy.TimeoutAsync(10);
                await Policy.WrapAsync(DefaultRetryPolicy, timeout).ExecuteAsync((ct) => SessionService.ChangeCurrentPlayerOnBay(args.New, ct), CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Failed to change current player ({args.New}) on bay");
            }
        }

        /// <summary>
        /// Rebuilds all templates so their texts and units follow the new language or unit
        /// settings. Existing games keep the template instances they already hold.
        /// </summary>
        private void OnLanguageChange()
        {
            InitializeGameTemplates(true);
        }
    }
}
