/*
 * Fairways statistics tile that wraps a FairwaysHitChart in a chart view model, with a title read
 * from localized resources. The constructor fixes the chart's data once; NotifyChangedLanguage
 * only re-raises Title, so bindings re-read the string in the current language.
 */
namespace SyvaTro.DrivingRangeApp.Models.Player
{
    using SyvaTro.AppCore.Golf.ProfileStatistics;
    using SyvaTro.AppCore.ViewModels;
    using SyvaTro.DrivingRangeApp.Resources;

    public sealed class FairwaysStatsModel : BaseStatsModel, ILanguageChanged, IEmptyAware
    {
        #region Fields

        private QuavitoSkiaChartViewModel _chart;

        #endregion

        #region Constructor

        public FairwaysStatsModel(float value, float leftValue, bool isEmpty = false)
        {
            // IsEmpty = IsEmpty = isEmpty sets the model's own IsEmpty and then the chart's from
            // the same argument; the paint initializers only set Typeface on the chart's existing
            // paint objects.
            Chart = new QuavitoSkiaChartViewModel
            {
                SkiaChart = new FairwaysHitChart
                {
                    Value = value,
                    LeftValue = leftValue,
                    DeviceScale = Scale,
                    PrimaryFontPaint = { Typeface = OswaldTypeFace },
                    SecondaryFontPaint = { Typeface = LatoTypeFace },
                    IsEmpty = IsEmpty = isEmpty,
                },
            };
        }

        #endregion

        #region Properties

        public QuavitoSkiaChartViewModel Chart { get => _chart; set => SetProperty(ref _chart, value); }

        /// <summary>
        /// Each read builds a new instance with the fixed values 0.58 and 0.3 and the empty flag
        /// set.
        /// </summary>
        public static FairwaysStatsModel Empty { get => new(0.58f, 0.3f, true); }

        public string Title
        {
            get
            {
                return Strings.FairwaysHitTileText;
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
