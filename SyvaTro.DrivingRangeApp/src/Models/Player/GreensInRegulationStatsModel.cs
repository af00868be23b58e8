/*
 * Greens-in-regulation tile built around a single-value GreensInRegulationChart, drawn with the
 * Oswald typeface for both primary and secondary text. Its Title is the localized greens text
 * upper-cased on every read, which is why NotifyChangedLanguage only needs to raise Title.
 */
namespace SyvaTro.DrivingRangeApp.Models.Player
{
    using SyvaTro.AppCore.Golf.ProfileStatistics;
    using SyvaTro.AppCore.ViewModels;
    using SyvaTro.DrivingRangeApp.Resources;

    public sealed class GreensInRegulationStatsModel : BaseStatsModel, ILanguageChanged, IEmptyAware
    {
        #region Fields

        private QuavitoSkiaChartViewModel _chart;

        #endregion

        #region Constructor

        /// <summary>
        /// The chained IsEmpty assignment keeps the tile and its chart in agreement about whether
        /// real data is shown.
        /// </summary>
        public GreensInRegulationStatsModel(float value, bool isEmpty = false)
        {
            Chart = new QuavitoSkiaChartViewModel
            {
                SkiaChart = new GreensInRegulationChart
                {
                    Value = value,
                    DeviceScale = Scale,
                    PrimaryFontPaint = { Typeface = OswaldTypeFace },
                    SecondaryFontPaint = { Typeface = OswaldTypeFace },
                    IsEmpty = IsEmpty = isEmpty,
                },
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new instance on every access, with the fixed value 0.75 and the empty flag set.
        /// </summary>
        public static GreensInRegulationStatsModel Empty { get => new(0.75f, true); }

        public QuavitoSkiaChartViewModel Chart { get => _chart; set => SetProperty(ref _chart, value); }

        public string Title
        {
            get
            {
                return Strings.GreensTileText.ToUpper();
            }
        }

        #endregion

        #region Methods

        public void NotifyChangedLanguage()
        {
            RaisePropertyChanged(nameof(Title));
        }

        #endregion
    }
}
