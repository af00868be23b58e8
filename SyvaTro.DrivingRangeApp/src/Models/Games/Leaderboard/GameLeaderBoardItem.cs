/*
 * Two bindable scoreboard rows. GameLeaderBoardItem serves live play, with raw and shown scores,
 * rank and per-round shot counts. GameResultsBoardItem serves final results, where the score comes
 * in as preformatted text. Only properties with backing fields notify bindings. Plain
 * auto-properties such as Name, CurrentRank or ShotsTaken change silently, so views show them only
 * if they are set before binding.
 */
using System.Collections.Generic;
using System.Drawing;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Models.Games.Leaderboard
{
    public class GameLeaderBoardItem : MvxNotifyPropertyChanged
    {
        private Color _color;
        private int _secondaryScore;
        private int _primaryScore;
        private List<ScoreItem> _scoreItems;
        private string _currentRankString;
        private bool _isActive;
        private int _shotsTakenCurrentRound;
        private bool _usesFlagIcon;

        public string PlayerId { get; set; }
        public int PreviousRank { get; set; }
        public int CurrentRank { get; set; }

        public Color Color
        {
            get => _color;
            // SetProperty raises only when the value differs. System.Drawing.Color equality also
            // compares whether a color is named, so a named color and a color built from the same
            // ARGB count as different.
            set => SetProperty(ref _color, value);
        }

        public string Name { get; set; }
        public int ShotsPerRound { get; set; }
        public int RawPrimaryScore { get; set; }
        public int RawSecondaryScore { get; set; }
        public int ShotsTaken { get; set; }
        public string ScoreUnit { get; set; }
        public string ScoreShortUnit { get; set; }
        public int CurrentRound { get; set; }
        public string GameType { get; set; }

        public int SecondaryScore
        {
            get => _secondaryScore;
            set => SetProperty(ref _secondaryScore, value);
        }

        public int PrimaryScore
        {
            get => _primaryScore;
            set => SetProperty(ref _primaryScore, value);
        }

        /// <summary>
        /// Only assigning a new list raises a change; adding to or removing from the current list
        /// does not.
        /// </summary>
        public List<ScoreItem> ScoreItems
        {
            get => _scoreItems;
            set
            {
                _scoreItems = value;
                // This raises on every assignment, even when the value is unchanged, unlike the
                // SetProperty properties.
                RaisePropertyChanged(() => ScoreItems);
            }
        }

        public string CurrentRankString
        {
            get => _currentRankString;
            set => SetProperty(ref _currentRankString, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public int ShotsTakenCurrentRound
        {
            get => _shotsTakenCurrentRound;
            set => SetProperty(ref _shotsTakenCurrentRound, value);
        }

        public bool UsesFlagIcon
        {
            get => _usesFlagIcon;
            set
            {
                _usesFlagIcon = value;
                RaisePropertyChanged(() => UsesFlagIcon);
            }
        }
    }

    public class GameResultsBoardItem : MvxNotifyPropertyChanged
    {
        private Color _color;
        private string _primaryScoreString;
        private string _currentRankString;
        private bool _usesFlagIcon;

        public string PlayerId { get; set; }

        public Color Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public string Name { get; set; }
        public string ScoreShortUnit { get; set; }

        /// <summary>
        /// This is display text; the class does no number formatting, and the unit is kept
        /// separately in ScoreShortUnit.
        /// </summary>
        public string PrimaryScoreString
        {
            get => _primaryScoreString;
            set => SetProperty(ref _primaryScoreString, value);
        }

        public string CurrentRankString
        {
            get => _currentRankString;
            set => SetProperty(ref _currentRankString, value);
        }

        public bool UsesFlagIcon
        {
            get => _usesFlagIcon;
            set
            {
                _usesFlagIcon = value;
                RaisePropertyChanged(() => UsesFlagIcon);
            }
        }
    }
}
