/*
 * Holds the bindable bottom-bar state of a practice report: the chosen distance type, the
 * normalized flag and whether the ball conversion control shows. Its labels come from localized
 * resources.
 */
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public class PracticeReportBottomBarModel : MvxNotifyPropertyChanged
    {
        public string CarryText => Strings.Carry;

        public string TotalText => Strings.TotalText;

        private PracticeReportDistanceType _selectedDistanceType;

        public PracticeReportDistanceType SelectedDistanceType
        {
            get => _selectedDistanceType;
            set => SetProperty(ref _selectedDistanceType, value);
        }

        /// <summary>
        /// Normalized and visible both default to true, while SelectedDistanceType starts at its
        /// enum's default value.
        /// </summary>
        private bool _isNormalized = true;

        public bool IsNormalized
        {
            get => _isNormalized;
            set => SetProperty(ref _isNormalized, value);
        }

        private bool _isBallConversionVisible = true;

        public bool IsBallConversionVisible
        {
            get => _isBallConversionVisible;
            set => SetProperty(ref _isBallConversionVisible, value);
        }

        /// <summary>
        /// Virtual so that a derived bar can show another label.
        /// </summary>
        public virtual string ConvertText => Strings.Convert;
    }
}
