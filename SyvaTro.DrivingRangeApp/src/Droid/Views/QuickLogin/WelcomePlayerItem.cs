/*
 * Bindable item holding a player's image path, name and welcome text. Each setter goes through
 * SetProperty, which raises a change notification when the value differs, so bound views refresh.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.QuickLogin
{
    public class WelcomePlayerItem : MvxNotifyPropertyChanged
    {
        private string? _imagePath;
        private string? _playerName;
        private string? _welcomeText;

        public string ImagePath
        {
            get => _imagePath!;

            set => SetProperty(ref _imagePath, value);
        }

        public string? PlayerName
        {
            get => _playerName!;

            set => SetProperty(ref _playerName, value);
        }

        public string? WelcomeText
        {
            get => _welcomeText!;

            set => SetProperty(ref _welcomeText, value);
        }
    }
}
