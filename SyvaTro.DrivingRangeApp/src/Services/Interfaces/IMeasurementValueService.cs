/*
 * Turns a stroke measurement into culture-formatted text or a formattable value, with an average
 * variant that can drop direction indicators, off by default.
 */
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IMeasurementValueService
    {
        string ValueFromMeasurement(IMeasurement m, StrokeWrapper stroke, string formatInfo, CultureInfo cultureInfo);
        IFormattableValue FormattableValueFromMeasurement(IMeasurement m, StrokeWrapper stroke, string formatInfo);
        string ValueFromAvgMeasurement(IMeasurement m, StrokeWrapper stroke, string formatInfo, CultureInfo cultureInfo, bool removeDirectionIndicators = false);
    }
}
