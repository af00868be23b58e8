/*
 * Static holder for shared measurement format settings: private base formats plus public metric,
 * European and US formats, each with a data-export counterpart. Current holds the format in use
 * and can be set at any time.
 */
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures.Soccer
{
	public static class Formatting
	{
        public static readonly ITitleService Titles;
	    private static readonly MeasurementFormatInfo<Measurement> FormatInfoBase;
        private static readonly MeasurementFormatInfo<Measurement> EuropeanBase;
        private static readonly MeasurementFormatInfo<Measurement> UsBase;
        public static readonly MeasurementFormatInfo<Measurement> Metric;
        public static readonly MeasurementFormatInfo<Measurement> MetricDataExport;
        public static readonly MeasurementFormatInfo<Measurement> European;
        public static readonly MeasurementFormatInfo<Measurement> EuropeanDataExport;
        public static readonly MeasurementFormatInfo<Measurement> Us;
        public static readonly MeasurementFormatInfo<Measurement> UsDataExport;

        /// <summary>
        /// Static and settable, so assigning it changes the format for every caller that reads it.
        /// </summary>
        public static MeasurementFormatInfo<Measurement> Current { get; set; }
    }
}
