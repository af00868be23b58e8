using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// One selectable server. The version and status are filled in after the list is shown.
    /// </summary>
    public class Environment : MvxNotifyPropertyChanged
    {
        private string _apiVersion;
        private bool _serverStatus;

        public StageType StageType { get; set; }

        public ServerDetail ServerDetail { get; set; }

        public string ApiVersion
        {
            get => _apiVersion;
            set => SetProperty(ref _apiVersion, value);
        }

        public bool ServerStatus
        {
            get => _serverStatus;
            set => SetProperty(ref _serverStatus, value);
        }
    }
}
