/*
 * Notifying row for one setting. Assigning SelectedOption stores the option, forwards it to the
 * current game's setting that has the same id, and raises the change.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public class GameSettingItemViewModel : MvxNotifyPropertyChanged
    {
        private readonly IGameService _gameService;
        private GameSettingOption _selectedOption;

        public string GameSettingId { get; set; }
        public string Title { get; set; }
        public bool HasIcons { get; set; }
        public bool AdjustableByUser { get; set; }
        public List<GameSettingOption> Options { get; set; }

        public GameSettingItemViewModel(IGameService gameService)
        {
            _gameService = gameService;
        }
        
        public GameSettingOption SelectedOption
        {
            get => _selectedOption;
            set
            {
                _selectedOption = value;
                // With no service, current game or settings list, only the local field changes and
                // the change is still raised. A list with no matching id makes Find return null,
                // and the assignment throws.
                var gameSettings = _gameService?.CurrentGame?.GameSettings;
                if (gameSettings != null)
                    gameSettings.Find(x => x.GameSettingId == GameSettingId).SelectedOption = value;
                RaisePropertyChanged(() => SelectedOption);
            }
        }
    }
}
