/*
 * Average-score tile that feeds par 3, par 4 and par 5 averages into an AvgScoresChart, with both
 * fonts set to Lato. The chart is built once in the constructor; a later language change touches
 * only the Title binding.
 */
namespace SyvaTro.DrivingRangeApp.Models.Player
{
    using SyvaTro.AppCore.Golf.ProfileStatistics;
    using SyvaTro.AppCore.ViewModels;
    using SyvaTro.DrivingRangeApp.Resources;

    public class ParScoresStatsModel : BaseStatsModel, ILanguageChanged, IEmptyAware
    {
        #region Fields

        private QuavitoSkiaChartViewModel _chart;

        #endregion

        #region Constructor

        /// <summary>
        /// Each average is passed to the chart unchanged; the empty flag is written both to this
        /// model and to the chart through the chained assignment.
        /// </summary>
        public ParScoresStatsModel(float par3Average, float par4Average, float par5Average, bool isEmpty = false)
        {
            Chart = new QuavitoSkiaChartViewModel
            {
                SkiaChart = new AvgScoresChart
                {
                    ValuePar3 = par3Average,
                    ValuePar4 = par4Average,
                    ValuePar5 = par5Average,
                    DeviceScale = Scale,
                    PrimaryFontPaint = { Typeface = LatoTypeFace },
                    SecondaryFontPaint = { Typeface = LatoTypeFace },
                    IsEmpty = IsEmpty = isEmpty,
                },
            };
        }

        #endregion

        #region Properties

        public QuavitoSkiaChartViewModel Chart { get => _chart; set => SetProperty(ref _chart, value); }
        /// <summary>
        /// Each get constructs a fresh model with the fixed averages 3.7, 4.5 and 4.7 and the empty
        /// flag set.
        /// </summary>
        public static ParScoresStatsModel Empty { get => new(3.7f, 4.5f, 4.7f, true); }

        public string Title
        {
            get
            {
                return Strings.ScoresTileText;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Title is not cached, so raising its change is enough for bindings to show the text in
        /// the new language.
        /// </summary>
        public void NotifyChangedLanguage()
        {
            RaisePropertyChanged(nameof(Title));
        }

        #endregion
    }
}
