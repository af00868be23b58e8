/*
 * Backs the players tab of a game lobby: it keeps an observable list of lobby rows in step with
 * the game service's current game and with game events, and turns user commands into game service
 * calls. Rows are seeded once in Initialize, then changed by the event handlers subscribed in
 * ViewAppearing and by local deletes. Adding a player only asks the game service for a guest with
 * a generated name and a palette color; the row list itself grows only in Initialize and in the
 * player list update handler. A used-color list and a running player number are shared by
 * Initialize, add and delete, so new guests get distinct names and colors. The player limit drops
 * from five to three during a virtual golf activity.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.Lobby;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Games.Menu;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    public class GamesPlayerTabViewModel : BaseViewPagerChildViewModel
    {
        private readonly IGameService _gameService;
        private readonly ISessionService _sessionService;
        private readonly IQuavitoEventService _eventService;

        private readonly IList<Color> _playerColors;
        /// <summary>
        /// Palette colors already handed out, so the next guest gets one not yet in use. It is
        /// filled in Initialize, grown on add, shrunk on delete, and cleared once it holds as many
        /// entries as the palette.
        /// </summary>
        private readonly IList<Color> _usedColors;

        /// <summary>
        /// Makes sure the delete gesture hint is shown on at most one added row for the life of
        /// this view model.
        /// </summary>
        private bool _hasShownDeleteGesture { get; set; }
        /// <summary>
        /// Upper bound used by CanAddPlayer. Adding is disabled once the count reaches this value.
        /// </summary>
        private int _maxPlayerCount = 5;
        /// <summary>
        /// Number used in the next generated guest name. It is pre-incremented on add and never
        /// lowered on delete, so names keep counting up.
        /// </summary>
        private int _highestPlayerNumber;
        private LobbyPlayer _updatingPlayer;
        private bool _showingColorMenu;

        public IProfileService ProfileService { get; }
        public override string Title => Strings.GamesPlayerTabText;
        public override string LogoNormal => "ic_tab_game_lobby_player";
        public override string LogoSelected => "ic_tab_game_lobby_player";
        public override string TestIdentifier => "PLAYERS";

        public MvxObservableCollection<LobbyPlayer> Players { get; } = new MvxObservableCollection<LobbyPlayer>();

        public LobbyPlayer UpdatingPlayer
        {
            get => _updatingPlayer;
            set => SetProperty(ref _updatingPlayer, value);
        }

        public bool ShowingColorMenu
        {
            get => _showingColorMenu;
            set => SetProperty(ref _showingColorMenu, value);
        }

        public string AddPlayerTestIdentifier => "GameLobby_AddPlayerButtonId";
        public string StartGameTestIdentifier => "GameLobby_StartGameButtonId";
            
        public GamesPlayerTabViewModel(IMvxNavigationService navigationService,
                                       IQuavitoEventService eventService,
                                       IGameService gameService,
                                       IProfileService profileService,
                                       ISessionService sessionService) : base(eventService, navigationService)
        {
            ProfileService = profileService;
            _sessionService = sessionService;
            _gameService = gameService;
            _eventService = eventService;

            _playerColors = Colors.GamesPlayersColors;
            _usedColors = new List<System.Drawing.Color>();
            _highestPlayerNumber = 1;

            // This must run after _sessionService is assigned, because IsVirtualGolf reads it. The
            // limit is fixed here and is not recomputed if the activity changes later.
            if (IsVirtualGolf)
            {
                _maxPlayerCount = 3;
            }

            UpdatePlayerName = new MvxCommand<LobbyPlayer>(DoUpdatePlayerNameCommand);
            AddPlayerCommand = new MvxCommand(DoAddPlayerCommand, CanAddPlayer);
            DeletePlayer = new MvxCommand<string>(DoDeletePlayerCommand, CanDeletePlayer);
            ShowColorSelectionMenuCommand = new MvxAsyncCommand(ShowColorSelection);
            HideColorSelectionMenuCommand = new MvxCommand(HideColorSelection);

            StartGameCommand = new MvxCommand(() =>
            {
                _eventService.GetEvent<StartGameEvent>().Publish();
            });
        }
        
        public override async Task Initialize()
        {
            await base.Initialize();

            // Yields null when the game service, current game or its player map is missing, so
            // nothing is added in that case.
            var players = CreateLobbyPlayers();
            if (players != null)
            {
                Players.AddRange(players);
            }

            if (Players == null)
            {
                return;
            }

            // With 3 existing players, the next guest is named with 4. Only players after the
            // first mark their color as used, so the first row's color stays available to guests.
            _highestPlayerNumber = Players.Count();
            if (_highestPlayerNumber > 1)
            {
                foreach (var p in Players.Skip(1))
                {
                    _usedColors.Add(p.Color);
                }
            }
        }

        public bool IsVirtualGolf => _sessionService.CurrentActivity != null &&
                                     ActivityTypeId.TypeFromId(_sessionService.CurrentActivity.Type) ==
                                     ActivityType.VirtualGolfPlayCourses;

        /// <summary>
        /// Rows are sorted by the time they were added to the bay, so index 0 is the earliest
        /// player. CanDeletePlayer relies on this to protect that row. Entries with a null value
        /// are skipped, and every seeded row is created as not remote.
        /// </summary>
        List<LobbyPlayer> CreateLobbyPlayers()
        {
            return _gameService?.CurrentGame?.Players?
                               .Where(p => p.Value != null)
                               .OrderBy(p => p.Value.AddedToBayTime)
                               .Select(p => new LobbyPlayer(p.Value, this, !IsVirtualGolf, false))
                               .ToList();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The three game-scoped subscriptions only pass events whose GameId matches the
            // current game. The joined-player event is not filtered.
            EventTokens.Add(EventService.GetEvent<PlayerListUpdatedEvent>()
                                        .Subscribe(OnPlayerListUpdated, ThreadOption.UIThread, false,
                                                   i => i.GameId == _gameService.CurrentGame.GameId));
            EventTokens.Add(EventService.GetEvent<PlayerColorChangedEvent>()
                                        .Subscribe(OnPlayerColorChanged, ThreadOption.UIThread, false,
                                                   i => i.GameId == _gameService.CurrentGame.GameId));
            EventTokens.Add(EventService.GetEvent<PlayerIdChangedEvent>()
                                        .Subscribe(OnPlayerIdChanged, ThreadOption.UIThread, false,
                                                   i => i.GameId == _gameService.CurrentGame.GameId));
            EventTokens.Add(EventService.GetEvent<GamePlayerJoinedEvent>().Subscribe(OnGamePlayerJoined, ThreadOption.UIThread));
            // This subscription goes into a separate token list from the others. It is what closes
            // the color menu after HideColorSelection publishes the end event.
            LonglifeEventTokens.Add(EventService.GetEvent<ColorSelectionEndedEvent>().Subscribe(OnColorSelectionEnded, ThreadOption.UIThread));

            // Refreshes the add button so it reflects a row count that may have changed while the
            // view was hidden.
            AddPlayerCommand.RaiseCanExecuteChanged();
        }
        
        private void OnGamePlayerJoined(GamePlayer gp)
        {
            if (gp == null)
            {
                return;
            }

            // Only rows that already exist are recolored; a joined player with no matching row is
            // ignored here.
            var lobbyPlayer = Players.FirstOrDefault(p => p.PlayerId == gp.PlayerId);
            if (lobbyPlayer != null)
            {
                lobbyPlayer.Color = gp.Color;
            }
        }

        void OnPlayerIdChanged(PlayerIdChangedEventArgs args)
        {
            // Re-keys the row in place, so later events and commands that look rows up by PlayerId
            // still find it.
            var player = Players.FirstOrDefault(p => p.PlayerId == args.Old);
            if (player != null)
            {
                player.PlayerId = args.New;
            }
        }

        void OnPlayerListUpdated(PlayerListUpdatedEventArgs args)
        {
            if (args.Added != null)
            {
                var toAdd = new List<LobbyPlayer>();
                foreach (var p in args.Added)
                {
                    bool showDeleteGesture = false;
                    // Players.Count is read before the batch is added, so if the list holds
                    // exactly one row, only the first player in the batch gets the gesture,
                    // because the flag is set immediately.
                    if (!_hasShownDeleteGesture && Players.Count == 1)
                    {
                        showDeleteGesture = true;
                        _hasShownDeleteGesture = true;
                    }
                    // A player counts as remote when their id differs from the current session's
                    // player id. With no session, any non-null id counts as remote.
                    var isRemote = p.PlayerId != _sessionService?.CurrentSession?.PlayerId;
                    toAdd.Add(new LobbyPlayer(p, this, !IsVirtualGolf, isRemote)
                    {
                        Name = p.Name.ToUpper(),
                        ShowDeleteGesture = showDeleteGesture
                    });
                }

                InvokeOnMainThread(() =>
                {
                    Players.AddRange(toAdd);
                }, true);
            }

            if (args.Removed != null)
            {
                // Matches rows by PlayerId and snapshots them with ToArray before the collection
                // is changed.
                var itemsToRemove = Players.Where(p => args.Removed.Any(r => r.PlayerId == p.PlayerId))
                                           .ToArray();
                InvokeOnMainThread(() =>
                {
                    Players.RemoveItems(itemsToRemove);
                }, true);
            }

            // Whether the add button is enabled depends on Players.Count, so it is re-evaluated
            // after every list change.
            AddPlayerCommand.RaiseCanExecuteChanged();
        }

        private void OnPlayerColorChanged(PlayerColorChangedEventArgs args)
        {
            var player = Players.FirstOrDefault(p => p.PlayerId == args.PlayerId);
            if (player != null)
            {
                player.Color = args.Color;
            }
        }

        void OnColorSelectionEnded()
        {
            ShowingColorMenu = false;
        }

        /**
         * Commands
         */
        public IMvxCommand AddPlayerCommand { get; }

        public IMvxCommand<LobbyPlayer> UpdatePlayerName { get; }

        public IMvxCommand<string> DeletePlayer { get; }

        public IMvxCommand ShowColorSelectionMenuCommand { get; }

        public IMvxCommand HideColorSelectionMenuCommand { get; }

        public IMvxCommand StartGameCommand { get; }

        void DoAddPlayerCommand()
        {
            // Without a current game there is nothing to add to, and neither the counter nor the
            // used colors are touched.
            if (_gameService.CurrentGame == null)
            {
                return;
            }

            _highestPlayerNumber++;
            var name = $"{Strings.Player} {_highestPlayerNumber}".ToUpper();

            //If used colors contains all colors, clear it
            if (_usedColors.Count == _playerColors.Count)
            {
                _usedColors.Clear();
            }

            // Takes the first palette color, in palette order, that is not yet in the used list.
            var nextColor = _playerColors.ToList().Where(color => !_usedColors.Any(usedColor => usedColor == color)).FirstOrDefault();

            _usedColors.Add(nextColor);
            // Players is not changed here; any new row comes in through OnPlayerListUpdated.
            _gameService.AddGuestPlayer(name, nextColor);
        }

        void DoUpdatePlayerNameCommand(LobbyPlayer player)
        {
            if (player == null)
            {
                return;
            }

            if (_gameService.CurrentGame?.Players == null)
            {
                return;
            }

            // Falls back to the name stored in the game for this player id. The edited row name
            // wins when it is non-empty. If both are empty, nothing is sent.
            var name = _gameService.CurrentGame.Players
                .FirstOrDefault(p => p.Value != null && p.Value.PlayerId == player.PlayerId).Value?.Name;

            if (!string.IsNullOrEmpty(player.Name))
            {
                name = player.Name;
            }

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            _gameService.UpdatePlayerName(_gameService.CurrentGame, player.PlayerId, name);
        }

        void DoDeletePlayerCommand(string playerId)
        {
            var lobbyPlayer = Players.FirstOrDefault(p => p.PlayerId == playerId);
            if (lobbyPlayer == null)
            {
                return;
            }

            // Frees the color so a later guest can reuse it. The row is removed locally right
            // away, alongside the service call.
            _usedColors.Remove(lobbyPlayer.Color);
            _gameService.DeletePlayer(playerId);
            Players.Remove(lobbyPlayer);

            AddPlayerCommand.RaiseCanExecuteChanged();
        }

        Task ShowColorSelection()
        {
            ShowingColorMenu = true;
            // Passes the player currently being edited to the color menu. ShowingColorMenu stays
            // true until a ColorSelectionEndedEvent resets it.
            return NavigationService.Navigate<GamesColorMenuViewModel, LobbyPlayer>(UpdatingPlayer);
        }

        void HideColorSelection()
        {
            // Does not set ShowingColorMenu itself; this view model's own OnColorSelectionEnded
            // subscription clears it when the event is published.
            _eventService.GetEvent<ColorSelectionEndedEvent>().Publish();
        }

        public bool CanAddPlayer()
        {
            // With a limit of 5, adding is allowed up to 4 players, which gives 5 in total.
            return Players.Count < _maxPlayerCount;
        }

        bool CanDeletePlayer(string playerId)
        {
            // The last remaining player, an unknown id and the first row (the earliest-added
            // player) can never be deleted.
            if (Players.Count == 1)
            {
                return false;
            }

            var player = Players.FirstOrDefault(p => p.PlayerId == playerId);
            if (player == null)
            {
                return false;
            }

            var first = Players.ElementAt(0);
            if (player == first)
            {
                return false;
            }

            return true;
        }

        public IMvxCommand<int> NotifyKeyboardChanged
        {
            get
            {
                // A new command instance is built on every read. It forwards the keyboard height
                // as a KeyboardChangedEvent payload.
                return new MvxCommand<int>(height =>
                {
                    _eventService.GetEvent<KeyboardChangedEvent>().Publish(height);
                });
            }
        }
    }
}
