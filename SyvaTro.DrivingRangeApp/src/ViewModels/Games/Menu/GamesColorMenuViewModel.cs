/*
 * Colour picker for one lobby player. Prepare stores the player. Picking a colour updates that
 * player both locally and through the game service for the current game, then publishes
 * ColorSelectionEndedEvent and closes. The close command publishes the same event without changing
 * anything. Once the view has appeared, this view model also closes itself whenever that event is
 * published.
 */
using System.Drawing;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.Lobby;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games.Menu
{
    public class GamesColorMenuViewModel : BaseViewModel<LobbyPlayer>
    {
        public IGameService _gameService;

        private readonly IQuavitoEventService _eventService;

        public override bool ShowDemoButtons => false;

        public GamesColorMenuViewModel(IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IGameService gameService): base(eventService, navigationService)
        {
            _gameService = gameService;
            _eventService = eventService;
        }

        public override void Prepare(LobbyPlayer parameter)
        {
            // Must be set before either command runs, because ChangeColorCommand writes to this
            // player.
            UpdatingPlayer = parameter;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // A subscription is added on each appearance. Because both commands publish this
            // event, the close handler also runs after they do.
            EventTokens.Add(_eventService.GetEvent<ColorSelectionEndedEvent>().Subscribe(CloseViewModel));
        }

        public LobbyPlayer UpdatingPlayer { get; set; }

        /// <summary>
        /// A new command is created on each read of the property.
        /// </summary>
        public IMvxCommand<Color> ChangeColorCommand =>
            new MvxCommand<Color>(color =>
            {
                UpdatingPlayer.Color = color;
                _gameService.UpdatePlayerColor(_gameService.CurrentGame, UpdatingPlayer.PlayerId, color);
                _eventService.GetEvent<ColorSelectionEndedEvent>().Publish();
                // The close task is discarded rather than awaited.
                _ = NavigationService.Close(this);
            });
        
        public IMvxCommand CloseMenuCommand => 
            new MvxCommand(() =>
            {
                _eventService.GetEvent<ColorSelectionEndedEvent>().Publish();
                CloseViewModel();
            });

        private void CloseViewModel()
        {
            NavigationService.Close(this);
        }
    }
}
