/*
 * Backs the settings tab of a game lobby. It builds one item view model per setting of the current
 * game at construction time and exposes them as a bindable list, plus commands to refresh bindings
 * and to start the game. The list is a snapshot taken in the constructor; later edits are surfaced
 * by raising a change notification for GameSettings rather than by rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    public class GamesSettingsTabViewModel : BaseViewPagerChildViewModel
    {
        private IQuavitoEventService _eventService;
        private IGameService _gameService;
        private List<GameSettingItemViewModel> _gameSettings;

        public GamesSettingsTabViewModel(IMvxNavigationService navigationService,
                                         IQuavitoEventService eventService,
                                         IGameService gameService) : base(eventService, navigationService)
        {
            _eventService = eventService;
            _gameService = gameService;

            List<GameSettingItemViewModel> list = new List<GameSettingItemViewModel>();
            // With no current game or no settings, the tab shows an empty list rather than null.
            if (_gameService?.CurrentGame?.GameSettings != null)
            {
                foreach (Models.Games.IGameSetting gameSetting in _gameService.CurrentGame.GameSettings)
                {
                    list.Add(new GameSettingItemViewModel(_gameService)
                    {
                        GameSettingId = gameSetting.GameSettingId, 
                        Title = gameSetting.Title, 
                        HasIcons = gameSetting.HasIcons, 
                        AdjustableByUser = gameSetting.AdjustableByUser, 
                        SelectedOption = gameSetting.Options.Find(o => o.Selected), 
                        Options = gameSetting.Options
                    });
                }
            }

            // This goes through the setter, so a change notification is raised even during
            // construction.
            GameSettings = list;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        public override string Title => Strings.SettingsText;
        public override string LogoNormal => "ic_tab_game_lobby_settings";
        public override string LogoSelected => "ic_tab_game_lobby_settings";
        public string StartGameTestIdentifier => "GameLobby_StartGameButtonId";
        public override string TestIdentifier => "SETTINGS";

        public List<GameSettingItemViewModel> GameSettings
        {
            get => _gameSettings;
            set
            {
                _gameSettings = value;
                RaisePropertyChanged(() => GameSettings);
            }
        }

        public IMvxCommand SettingsChangedCommand
        {
            get
            {
                // A new command is built on each read. It re-raises GameSettings by name without
                // replacing the list, so bound views re-read the same item objects.
                return new MvxCommand(() => 
                { 
                    RaisePropertyChanged("GameSettings"); 
                });
            }
        }

        IMvxCommand _startGameCommand;
        /// <summary>
        /// Created once on first read and then reused. It publishes the same StartGameEvent as the
        /// players tab's start command.
        /// </summary>
        public IMvxCommand StartGameCommand => _startGameCommand ?? (_startGameCommand = new MvxCommand(() =>
            {
                _eventService.GetEvent<StartGameEvent>().Publish();
            }));
    }
}
