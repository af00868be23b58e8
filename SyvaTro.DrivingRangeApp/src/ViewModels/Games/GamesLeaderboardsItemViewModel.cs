/*
 * Bindable row for one leaderboard entry. Most properties raise change notifications through
 * SetProperty. PlayerPosition and IsMe are plain auto-properties, so a bound view is not told when
 * they change. HasPlayerPicture is computed from PlayerPictureUrl.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    using MvvmCross.ViewModels;

    /// <summary>
    /// Item view model for player item.
    /// </summary>
    public class GamesLeaderboardsItemViewModel : MvxNotifyPropertyChanged
    {
        private string _activityType;
        private string _playerId;
        private string _playerNumber;
        private string _playerName;
        private int _rawScore;
        private int _playerScore;
        private string _playerScoreUnit;
        private string _playerPictureUrl;

        public string ActivityType
        {
            get => _activityType;
            set => SetProperty(ref _activityType, value);
        }

        public string PlayerId
        {
            get => _playerId;
            set => SetProperty(ref _playerId, value);
        }

        public string PlayerNumber
        {
            get => _playerNumber;
            set => SetProperty(ref _playerNumber, value);
        }

        public string PlayerName
        {
            get => _playerName;
            set => SetProperty(ref _playerName, value);
        }

        public int RawScore
        {
            get => _rawScore;
            set => SetProperty(ref _rawScore, value);
        }

        public int PlayerScore
        {
            get => _playerScore;
            set => SetProperty(ref _playerScore, value);
        }

        public string PlayerScoreUnit
        {
            get => _playerScoreUnit;
            set => SetProperty(ref _playerScoreUnit, value);
        }

        public string PlayerPictureUrl
        {
            get => _playerPictureUrl;
            set
            {
                // SetProperty returns true only when the value actually changed, so the derived
                // HasPlayerPicture is announced again only then.
                if (SetProperty(ref _playerPictureUrl, value))
                {
                    RaisePropertyChanged(() => HasPlayerPicture);
                }
            }
        }

        public long PlayerPosition { get; set; }

        public bool IsMe { get; set; }

        /// <summary>
        /// A null or empty URL means no picture; a whitespace-only URL counts as one.
        /// </summary>
        public bool HasPlayerPicture => !string.IsNullOrEmpty(PlayerPictureUrl);
    }
}
