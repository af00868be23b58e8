/*
 * Holds one numbers tile: titles, unit, explanatory back-side text, and the measured and
 * normalized value strings, with ShownValue picking between them. Fields backed by SetProperty
 * notify bound views. The plain auto-properties, including both raw values, do not. Setting
 * Normalized copies the matching raw value into ShownValue.
 */
using System.Runtime.CompilerServices;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers
{
    public class ParameterTile : MvxNotifyPropertyChanged
    {
        private bool _normalized;
        private string _shownValue;
        private string _unit;
        private bool _audioActivated;
        private bool _isShowingReverseSide;
        private ParameterTileState _state;


        public string Title { get; set; }
        public string TitleShort { get; set; }
        public string ContentReverse { get; set; }
        public string FormatInfo { get; set; }
        public int ParameterId { get; set; }
        public string MeasuredValue { get; set; }
        public string TitleReverse { get; set; }
        public string NormalizedValue { get; set; }
        /// <summary>
        /// ShownValue is reselected even when the flag does not change. A null or empty raw value
        /// shows as "-".
        /// </summary>
        public bool Normalized
        {
            get => _normalized;
            set
            {
                SetProperty(ref _normalized, value);
                if (_normalized)
                {
                    ShownValue = string.IsNullOrEmpty(NormalizedValue) ? "-" : NormalizedValue;
                }
                else
                {
                    ShownValue = string.IsNullOrEmpty(MeasuredValue) ? "-" : MeasuredValue;
                }
            }
        }

        public string ShownValue
        {
            get => _shownValue;
            set => SetProperty(ref _shownValue, value);
        }

        public string Unit
        {
            get => _unit;
            set => SetProperty(ref _unit, value);
        }

        public bool AudioActivated
        {
            get => _audioActivated;
            set => SetProperty(ref _audioActivated, value);
        }

        public bool IsShowingReverseSide
        {
            get => _isShowingReverseSide;
            set => SetProperty(ref _isShowingReverseSide, value);
        }

        /// <summary>
        /// Only the raw values are reset. ShownValue keeps its old text until a caller sets it or
        /// Normalized is set again.
        /// </summary>
        public void ResetValues()
        {
            MeasuredValue = "-";
            NormalizedValue = "-";
        }

        public ParameterTile(int parameterId, string formatInfo, string title, string titleShort, string unit, string reverseContent)
        {
            ParameterId = parameterId;
            FormatInfo = formatInfo;
            Title = title;
            TitleShort = titleShort;
            Unit = unit;
            ContentReverse = reverseContent;
            // Starts at "-" so a new tile shows a placeholder before any stroke arrives.
            ShownValue = "-";
        }

        public ParameterTileState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }
    }
}
