using MvvmCross.ViewModels;

namespace SyvaTro.AppCore.ViewModels
{
    /// <summary>
    /// Wraps a chart so it can be bound through a property-changed object.
    /// </summary>
    public class QuavitoSkiaChartViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Use this to set your reference to your "SkiaChart", ie a LineChart, PieChart or similar
        /// </summary>
        public QuavitoSkiaChart SkiaChart { get; set; }
    }
}
