/*
 * ValueFromAvgMeasurement calls ValueFromMeasurement, which calls FormattableValueFromMeasurement,
 * so every path looks the measurement up the same way. The lookup takes the current format table
 * named by formatInfo, then the entry for the measurement. Text is rendered for the given culture.
 */
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Turns range measurements into formattable values and display text with the range format
    /// tables of the current unit system.
    /// </summary>
    public class MeasurementValueService : IMeasurementValueService
    {
        public IFormattableValue FormattableValueFromMeasurement(IMeasurement m, StrokeWrapper stroke, string formatInfo)
        {
            // A null measurement returns null and skips the table lookup, which lets the string
            // overloads fall back to a dash.
            return m == null ? null : Formatting.Current[formatInfo][m];
        }

        public string ValueFromMeasurement(IMeasurement m, StrokeWrapper stroke, string formatInfo, CultureInfo cultureInfo)
        {
            // The null format string leaves the layout to the table entry, and cultureInfo only
            // sets number style. A null value prints "-".
            return FormattableValueFromMeasurement(m, stroke, formatInfo)?.ToString(null, cultureInfo) ?? "-";
        }

        public string ValueFromAvgMeasurement(IMeasurement m, StrokeWrapper stroke, string formatInfo, CultureInfo cultureInfo, bool removeDirectionIndicators = false)
        {
            var result = ValueFromMeasurement(m, stroke, formatInfo, cultureInfo);
            // Trim strips any run of L, R, A and B from both ends only. For example, "12R" becomes
            // "12" and "A5" becomes "5". Letters inside the text and the "-" placeholder stay as
            // they are.
            return removeDirectionIndicators ? result.Trim('L', 'R', 'A', 'B') : result;
        }
    }
}
