/*
 * Holds the bindable card state for one club in a practice report. It adds a club name, an average
 * carry, a shot-distribution chart and an expand flag to the count, consistency and score from
 * BaseShotGroupModel. The wrapped Club is fixed at construction and sets this model's Id. Each
 * settable property notifies through SetProperty, so bound views refresh when a value changes.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Skia.Charts;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public abstract class BaseClubModel : BaseShotGroupModel
    {
        private bool _isExpanded;

        /// <summary>
        /// The strokes of the club.
        /// </summary>
        private IEnumerable<StrokeWrapper>? _strokes;

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        /// <summary>
        /// The model represented by this <see cref="BaseClubModel"/>.
        /// </summary>
        public Club Model { get; }

        /// <summary>
        /// While unset or set to null, each read returns a fresh empty list, so bindings never
        /// receive null.
        /// </summary>
        public IEnumerable<StrokeWrapper> Strokes
        {
            get => _strokes ?? new List<StrokeWrapper>();
            set => SetProperty(ref _strokes, value);
        }

        private string _clubName = string.Empty;

        public string ClubName
        {
            get => _clubName;
            set => SetProperty(ref _clubName, value);
        }

        private double _averageCarryValue;

        public double AverageCarryValue
        {
            get => _averageCarryValue;
            set => SetProperty(ref _averageCarryValue, value);
        }

        private string _averageCarryTitle = Strings.PracticeReport_Card_AverageCarryText;

        public string AverageCarryTitle
        {
            get => _averageCarryTitle;
            set => SetProperty(ref _averageCarryTitle, value);
        }

        private string _averageCarryUnit = string.Empty;

        public string AverageCarryUnit
        {
            get => _averageCarryUnit;
            set => SetProperty(ref _averageCarryUnit, value);
        }

        /// <summary>
        /// Starts with a chart whose Data is null until another chart is assigned.
        /// </summary>
        private ShotDistributionChart _shotDistributionChart = new() { Data = null };

        public ShotDistributionChart ShotDistributionChart
        {
            get => _shotDistributionChart;
            set => SetProperty(ref _shotDistributionChart, value);
        }

        public IMvxAsyncCommand<bool>? ExpandOrCollapseCommand { get; set; }

        protected BaseClubModel(Club club)
        {
            Model = club;
            // Replaces the Guid-based Id from the base class, so clubs with equal Ids give models
            // with equal Ids.
            Id = club.Id.GetHashCode();
        }

        /// <summary>
        /// For example, ClubName "7 Iron", ShotCount 12 and ScoreValue 85.5 give "7 Iron, shots:
        /// 12, score: 85.5".
        /// </summary>
        public override string ToString() => $"{ClubName}, shots: {ShotCount}, score: {ScoreValue}";
    }
}
