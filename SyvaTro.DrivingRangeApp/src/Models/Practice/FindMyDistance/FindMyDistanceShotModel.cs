/*
 * Presents one shot's distance as text in a find-my-distance list, with selection and switching to
 * normalized data. The public constructor checks its inputs, stores the stroke and distance type,
 * and formats the value at once through IMeasurementValueService. Changing Normalized runs that
 * formatting again. It also writes the flag onto the StrokeWrapper, so the wrapper's
 * CurrentMeasurement switches to the pro-ball measurement.
 */
using System;
using System.Globalization;
using MvvmCross.ViewModels;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Practice.FindMyDistance
{
    public class FindMyDistanceShotModel : MvxNotifyPropertyChanged
    {
        private readonly IMeasurementValueService _measurementValueService;
        private bool _isSelected;
        private string _value;
        private bool _normalized;

        /// <summary>
        /// Used only by Empty. It leaves the service, stroke and distance type null, and Value
        /// stays null until Normalized changes.
        /// </summary>
        private FindMyDistanceShotModel()
        {
        }

        public FindMyDistanceShotModel(IMeasurementValueService measurementValueService, StrokeWrapper strokeWrapper, string distanceType, string unit)
        {
            // The checks run in this order, so with several bad arguments the service is reported
            // first. Unit is not checked and may be null.
            if (measurementValueService == null)
            {
                throw new ArgumentNullException(nameof(measurementValueService));
            }

            if (string.IsNullOrWhiteSpace(distanceType))
            {
                throw new ArgumentNullException(nameof(distanceType));
            }

            if (strokeWrapper == null)
            {
                throw new ArgumentNullException(nameof(strokeWrapper));
            }

            _measurementValueService = measurementValueService;
            StrokeWrapper = strokeWrapper;
            DistanceType = distanceType;
            Unit = unit;
            // Runs while Normalized is still false, so the first text comes from the main
            // measurement.
            UpdateValue();
        }

        public StrokeWrapper StrokeWrapper { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string Unit { get; }

        public bool Normalized
        {
            get => _normalized;
            set
            {
                // Only a real change formats the value again; assigning the same value does
                // nothing.
                if (SetProperty(ref _normalized, value))
                {
                    UpdateValue();
                }
            }
        }

        public string DistanceType { get; }

        public static FindMyDistanceShotModel Empty => new FindMyDistanceShotModel();

        private void UpdateValue()
        {
            // A null service marks the Empty instance, whose StrokeWrapper is also null, so this
            // early return keeps the wrapper from being touched.
            if (_measurementValueService == null)
            {
                this.Value = string.Empty;
                return;
            }

            // Changes the wrapper object itself, so every other holder of this StrokeWrapper sees
            // the new flag too.
            this.StrokeWrapper.UseNormalizedData = this.Normalized;

            IMeasurement measurement = this.StrokeWrapper.CurrentMeasurement;

            this.Value = this._measurementValueService.ValueFromMeasurement(measurement, this.StrokeWrapper, this.DistanceType, CultureInfo.CurrentCulture);
        }
    }
}
