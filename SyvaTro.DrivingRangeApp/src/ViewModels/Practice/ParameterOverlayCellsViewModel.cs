/*
 * Tracks which parameter tile is selected in an overlay over a grid of parameter columns. Clicking
 * a cell toggles its tile, unless that cell's column is the selectable column and the overlay is
 * already open. Setting SelectableParametersColumnIndex decides which side flags are set. The
 * value -1 resets the open state and the selection.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice
{
    public class ParameterOverlayCellsViewModel : MvxViewModel
    {
        private readonly ILanguageService _languageService;

        public MvxCommand<int> ParameterTileOverlayCellClickCommand { get; }

        public ParameterOverlayCellsViewModel(ILanguageService languageService)
        {
            _languageService = languageService;
            ParameterTileOverlayCellClickCommand = new MvxCommand<int>(ParameterTileOverlayCellClicked);
        }

        private bool _isOverlayOpen;
        private void ParameterTileOverlayCellClicked(int clickedIndex)
        {
            // For example, with the column index at 1 and the overlay open, another click on index
            // 1 does nothing. A click on index 0 still toggles its tile.
            if(_selectableParametersColumnIndex > -1 && _selectableParametersColumnIndex == clickedIndex && _isOverlayOpen)
            {
                return;
            }
            _isOverlayOpen = true;
            // ParameterTiles must be set and must contain clickedIndex, or this indexer throws.
            // Clicking the selected tile again sets the selection to null.
            if (SelectedParameterTile == ParameterTiles[clickedIndex])
            {
                SelectedParameterTile = null;
            }
            else
            {
                SelectedParameterTile = ParameterTiles[clickedIndex];
            }
        }

        private List<ParameterTile> _parameterTiles;
        public List<ParameterTile> ParameterTiles
        {
            get => _parameterTiles;
            set
            {
                _parameterTiles = value;
                RaisePropertyChanged(() => ParameterTiles);
            }
        }

        private int _selectableParametersColumnIndex;
        /// <summary>
        /// The setter raises no change notification for this property itself, only through the side
        /// flags it sets.
        /// </summary>
        public int SelectableParametersColumnIndex
        {
            get => _selectableParametersColumnIndex;
            set
            {
                _selectableParametersColumnIndex = value;
                // The value -1 sets both sides as selected and clears the tile through its backing
                // field. Because the field is written directly, no SelectedParameterTile
                // notification is raised.
                if (_selectableParametersColumnIndex == -1)
                {
                    _isOverlayOpen = false;
                    IsRightParamaterSelected = true;
                    IsLeftParamaterSelected = true;
                    _selectedParameterTile = null;
                }
                else
                {
                    // Only 0 and 1 select a side. Any other non-negative value sets both flags to
                    // false.
                    IsRightParamaterSelected = _selectableParametersColumnIndex == 1;
                    IsLeftParamaterSelected = _selectableParametersColumnIndex == 0;
                }
            }
        }

        private ParameterTile _selectedParameterTile;
        public ParameterTile SelectedParameterTile
        {
            get => _selectedParameterTile;
            // A notification is raised on every assignment, even when the value is unchanged.
            set
            {
                _selectedParameterTile = value;
                RaisePropertyChanged(() => SelectedParameterTile);
            }
        }

        private bool _normalized;
        public bool Normalized
        {
            get => _normalized;
            // SetProperty only raises a notification when the value actually changes.
            set => SetProperty(ref _normalized, value);
        }

        private bool _isLeftParameterSelected;
        public bool IsLeftParamaterSelected
        {
            get => _isLeftParameterSelected;
            set => SetProperty(ref _isLeftParameterSelected, value);
        }

        private bool _isRightParameterSelected;
        public bool IsRightParamaterSelected
        {
            get => _isRightParameterSelected;
            set
            {
                _isRightParameterSelected = value;
                RaisePropertyChanged(() => IsRightParamaterSelected);
            }
        }

        /// <summary>
        /// The value is computed on every read and never raises a change notification. It is true
        /// only when the language code is exactly "ja-JP".
        /// </summary>
        public bool LanguageSetToJapanese => _languageService.CurrentSelectedLanguage.LanguageCode == "ja-JP";
    }
}
