/*
 * Turns a range measurement into display text for the current session by picking a named format
 * from either the injected format table or the global Formatting.Current. Only range sessions are
 * handled; any other session type throws NotSupportedException. The string methods build on
 * FormattableValueFromMeasurement and use "-" when no value can be produced. The averaged variant
 * can also strip direction letters from the edges of the formatted text.
 */
using System;
using System.Globalization;
using SyvaTro.Api.Measures.Golf;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Api.Measures;
using RangeMeasurement = SyvaTro.Api.Measures.Golf.Range.IMeasurement;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ProMeasurementValueService : IMeasurementValueService
    {
        private readonly ISessionService _sessionService;
        private readonly MeasurementFormatInfo<IMeasurement> _formatInfo;

        public ProMeasurementValueService(ISessionService sessionService, MeasurementFormatInfo<IMeasurement> formatInfo)
        {
            _sessionService = sessionService;
            _formatInfo = formatInfo;
        }

        /// <summary>
        /// Leaves _formatInfo null, so every lookup falls back to Formatting.Current.
        /// </summary>
        public ProMeasurementValueService(ISessionService sessionService)
        {
            _sessionService = sessionService;
        }

        public IFormattableValue FormattableValueFromMeasurement(RangeMeasurement m, StrokeWrapper stroke, string formatInfo)
        {
            // A null measurement returns null before the session type is read, so this case never
            // throws.
            if (m == null)
            {
                return null;
            }

            if (_sessionService.CurrentSessionType == Models.SessionType.Range)
            {
                var formattingInfo = _formatInfo != null ? _formatInfo[formatInfo] : Formatting.Current[formatInfo];

                // The "as" cast gives null for any measurement that is not a ProMeasurement, and
                // that null is passed to the indexer.
                return formattingInfo == null ? null : formattingInfo[m as ProMeasurement];
            }

            throw new NotSupportedException($"SessionType: {_sessionService.CurrentSessionType} is not supported.");
        }

        public string ValueFromMeasurement(RangeMeasurement m, StrokeWrapper stroke, string formatInfo, CultureInfo cultureInfo)
        {
            // Null from either the lookup or the measurement becomes "-". A non-range session
            // still throws here.
            return FormattableValueFromMeasurement(m, stroke, formatInfo)?.ToString(null, cultureInfo) ?? "-";
        }

        public string ValueFromAvgMeasurement(RangeMeasurement m, StrokeWrapper stroke, string formatInfo, CultureInfo cultureInfo, bool removeDirectionIndicators = false)
        {
            if (m == null)
            {
                return "-";
            }

            var result = ValueFromMeasurement(m, stroke, formatInfo, cultureInfo);

            if (removeDirectionIndicators)
            {
                // Trim removes every leading and trailing L, R, A or B, so "12.3L" becomes "12.3".
                // Letters in the middle are kept.
                result = result.Trim('L', 'R', 'A', 'B');
            }

            return result ?? "-";
        }
    }
}
