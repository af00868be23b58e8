/*
 * Round-score tile that shows a bar chart of scores together with derived texts and colors for the
 * average, the number of rounds and the trend. The constructor copies the scores, hands them to a
 * RoundScoreBarChart and calls UpdateValues, which fills the display properties and raises change
 * notifications. NotifyChangedLanguage reruns that same method because several of the texts come
 * from localized strings.
 */
namespace SyvaTro.DrivingRangeApp.Models.Player
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using SyvaTro.AppCore;
    using SyvaTro.AppCore.Golf.ProfileStatistics;
    using SyvaTro.AppCore.ViewModels;
    using SyvaTro.DrivingRangeApp.Constants;
    using SyvaTro.DrivingRangeApp.Extensions.Translation;
    using SyvaTro.DrivingRangeApp.Resources;

    public sealed class RoundScoresStatsModel : BaseStatsModel, ILanguageChanged, IEmptyAware
    {
        #region Fields

        /// <summary>
        /// Fixed 20-value series used only by Empty, so the empty tile's chart still receives
        /// values.
        /// </summary>
        private static readonly IEnumerable<float> _defaultScores = new List<float> { 90, 91, 92, 90, 89, 87, 86, 87, 77, 85, 75, 76, 74, 73, 75, 69, 60, 61, 61, 61 };

        private readonly IEnumerable<float> _scores;
        private readonly float _average;
        private readonly float _trend;
        private readonly bool _isEmpty;
        private QuavitoSkiaChartViewModel _chart;

        #endregion

        #region Constructor

        public RoundScoresStatsModel(IEnumerable<float> scores, float average, float trend, bool isEmpty = false)
        {
            _average = average;
            _trend = trend;
            _isEmpty = isEmpty;
            // Materialized once so the chart and the later Count() both work on the same fixed
            // list.
            _scores = scores.ToList();

            this.Chart = new QuavitoSkiaChartViewModel
            {
                SkiaChart = new RoundScoreBarChart
                {
                    Values = _scores,
                    IsEmpty = IsEmpty = isEmpty,
                    DeviceScale = Scale,
                },
            };

            UpdateValues();
        }

        #endregion

        #region Properties

        public string AverageScoreValue { get; private set; }

        public Color AverageScoreTextColor { get; private set; }

        public string RoundsNumberValue { get; private set; }

        public Color RoundsNumberTextColor { get; private set; }

        public string TrendValue { get; private set; }

        public bool IsTrendVisible { get; private set; }

        public Color TrendTextColor { get; private set; }

        public QuavitoSkiaChartViewModel Chart { get => _chart; set => SetProperty(ref _chart, value); }

        public string Title
        {
            get
            {
                return Strings.RoundsScore_TileText.ToUpper();
            }
        }

        /// <summary>
        /// Average and trend are 0 here, but UpdateValues ignores them because the empty flag
        /// selects the default texts.
        /// </summary>
        public static RoundScoresStatsModel Empty { get => new(_defaultScores, 0, 0, true); }

        #endregion

        #region Methods

        public void NotifyChangedLanguage()
        {
            UpdateValues();
        }

        private void UpdateValues()
        {
            // Empty data shows default texts; the trend is forced visible with a down arrow in
            // light gray.
            if (_isEmpty)
            {
                this.RoundsNumberValue = Strings.RoundsScore_RoundsNumberDefault.ToUpper();
                this.RoundsNumberTextColor = Colors.DarkGrayTextColor;

                this.AverageScoreValue = Strings.RoundsScore_AvarageDefault.ToUpper();
                this.AverageScoreTextColor = Colors.SecondaryLightGrayTextColor;

                this.TrendValue = $"▼ {Strings.RoundsScore_TrendDefault}";
                this.TrendTextColor = Colors.SecondaryLightGrayTextColor;
                this.IsTrendVisible = true;
            }
            else
            {
                // calculate average decimal
                this.AverageScoreValue = $"{_average:0.#}";
                // The 0.# format keeps at most one decimal: 82.46 shows "82.5" and 82.0 shows
                // "82".
                this.AverageScoreTextColor = Colors.DarkGrayTextColor;

                // calculate rounds number
                var count = _scores.Count();
                // At most five rounds are reported: 20 scores give 5, 3 scores give 3.
                var roundsShown = count < 5 ? count : 5;
                // roundsShown is passed as the first argument and again, as text, paired with the
                // name "roundsNumber", and the result is upper-cased.
                this.RoundsNumberValue = Strings.RoundsScore_RoundsNumber.TranslateFormat(roundsShown, new[] { "roundsNumber", roundsShown.ToString() }).ToUpper();
                this.RoundsNumberTextColor = Colors.SyvaTroOrange;

                // calculate trend
                if (_trend == 0)
                {
                    // A zero trend only hides the label and leaves TrendValue untouched.
                    this.IsTrendVisible = false;
                }
                else
                {
                    this.IsTrendVisible = true;

                    // The sign picks arrow and color, and the magnitude is shown with one decimal:
                    // -2.34 gives green "▼ 2.3", 1.26 gives red "▲ 1.3".
                    if (_trend < 0)
                    {
                        this.TrendValue = $"▼ {Math.Abs(_trend):F1}";
                        this.TrendTextColor = QuavitoColors.AcceptGreen;
                    }
                    else if (_trend > 0)
                    {
                        this.TrendValue = $"▲ {Math.Abs(_trend):F1}";
                        this.TrendTextColor = QuavitoColors.WarningRed;
                    }
                }
            }

            // Title is raised here as well, so a language change refreshes the heading along with
            // the recomputed texts.
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(AverageScoreValue));
            RaisePropertyChanged(nameof(RoundsNumberValue));
            RaisePropertyChanged(nameof(TrendValue));
        }

        #endregion
    }
}
