/*
 * Holds one bindable kiosk settings entry: the title, image resource id and selection flag raise
 * change notifications through SetProperty only when their values change, while LanguageCode is a
 * plain property with no notification.
 */
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Services;

namespace SyvaTro.DrivingRangeApp.ViewModels.Kiosk
{
    public class KioskSettingsItem : MvxNotifyPropertyChanged
    {
        private string _title;
        private int _imageResource;
        private bool _isSelected;

        public string LanguageCode { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public int ImageResource
        {
            get => _imageResource;
            set => SetProperty(ref _imageResource, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
