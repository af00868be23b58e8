using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// One bay in the debug bay picker; Selected marks the bay shots are simulated on.
    /// </summary>
    public class BayItem : MvxNotifyPropertyChanged
    {
        private bool _selected;

        public string BayId { get; set; }

        public string Title { get; set; }

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }
    }
}
