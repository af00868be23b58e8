/*
 * Bindable row for one setting. Assigning SelectedOption stores the option, pushes it into the
 * current game's setting that has the same id, and then raises the change.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public class GameSettingItem : MvxViewModel
    {
        private readonly IGameService _gameService;
        private GameSettingOption _selectedOption;

        public string GameSettingId { get; set; }
        public string Title { get; set; }
        public bool HasIcons { get; set; }
        public bool AdjustableByUser { get; set; }
        public List<GameSettingOption> Options { get; set; }

        public GameSettingItem(IGameService gameService)
        {
            _gameService = gameService;
        }
        
        public GameSettingOption SelectedOption
        {
            get => _selectedOption;
            set
            {
                _selectedOption = value;
                // CurrentGame and a setting with this GameSettingId must both exist. The value
                // should be one of that setting's own option objects, because GameOptionBase
                // selects by reference and any other object clears its selection.
                _gameService.CurrentGame.GameSettings.Find(x => x.GameSettingId == GameSettingId).SelectedOption = SelectedOption;
                RaisePropertyChanged(() => SelectedOption);
            }
        }
    }
}
