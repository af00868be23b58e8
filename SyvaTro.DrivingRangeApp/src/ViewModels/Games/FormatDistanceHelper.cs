/*
 * Static helpers that turn a raw distance into display units through the measurement service. Each
 * one wraps the distance in a new Measurement, in either the Total or the TargetDistance field,
 * and asks the service for the formattable value of the property with that same name. The two
 * names must match, or the service reads an unset field. The helpers differ only in output shape:
 * a unit-formatted string, a rounded or floored int, a float, or a one-decimal string. If the
 * service yields no value, the numeric helpers return 0 and the one-decimal helper returns an
 * empty string.
 */
using System;
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
    public static class FormatDistanceHelper
    {
        /// <summary>
        /// Uses the "TargetDistance" property, so conversion and formatting follow that property's
        /// settings rather than Total's. The string comes from format "U" under the current
        /// culture.
        /// </summary>
        public static string FormatAsTargetDistance(IMeasurementValueService measurementValueService, float targetDistance)
        {
            var measurement = new Measurement()
            {
                TargetDistance = targetDistance
            };
            return measurementValueService.FormattableValueFromMeasurement(measurement, null, "TargetDistance").ToString("U", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Rounds halves away from zero, so 12.5 gives 13 and -12.5 gives -13. The default
        /// Math.Round would give 12.
        /// </summary>
        public static int FormatToDistanceInt(this IMeasurementValueService measurementValueService, float distance)
        {
            var measurement = new Measurement()
            {
                Total = distance
            };
            var propertyValue = measurementValueService.FormattableValueFromMeasurement(measurement, null, "Total");
            if (propertyValue.Value.HasValue)
            {
                return (int)Math.Round(propertyValue.Value.Value, MidpointRounding.AwayFromZero);
            }
            return 0;
        }

        /// <summary>
        /// Floors toward negative infinity, so 12.9 gives 12 and -0.5 gives -1.
        /// </summary>
        public static int FormatToDistanceIntFloor(IMeasurementValueService measurementValueService, float distance)
        {
            var measurement = new Measurement()
            {
                Total = distance
            };
            var propertyValue = measurementValueService.FormattableValueFromMeasurement(measurement, null, "Total");
            if (propertyValue.Value.HasValue)
            {
                return (int)Math.Floor(propertyValue.Value.Value);
            }
            return 0;
        }

        public static float FormatToDistanceFloat(this IMeasurementValueService measurementValueService, float distance)
        {
            var measurement = new Measurement()
            {
                Total = distance
            };
            var propertyValue = measurementValueService.FormattableValueFromMeasurement(measurement, null, "Total");
            if (propertyValue.Value.HasValue)
            {
                // Narrows the service's double to float. A missing value returns 0, which cannot
                // be told apart from a real zero distance.
                return (float)propertyValue.Value.Value;
            }
            return 0.0f;
        }

        public static string FormatToDistanceFloatString(IMeasurementValueService measurementValueService, float distance, int precision, IPropertyInfoService propertyInfoService)
        {

            var measurement = new Measurement()
            {
                Total = distance
            };
            var propertyValue = measurementValueService.FormattableValueFromMeasurement(measurement, null, "Total");
            if (propertyValue.Value.HasValue)
            {
                // The number is rounded to one decimal with midpoints going to even, so 45.67
                // gives "45.7". The unit label is the short unit of the "CarryActual" property,
                // not of Total, so the label is correct only while both properties share a unit.
                return $"{Math.Round(propertyValue.Value.Value, 1)} {propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual").ShortUnit}";
            }
            return "";
        }

        /// <summary>
        /// Same as FormatAsTargetDistance, except the conversion and formatting follow the "Total"
        /// property instead of "TargetDistance".
        /// </summary>
        public static string FormatAsRoundedTargetDistance(IMeasurementValueService measurementValueService, float targetDistance)
        {
            var measurement = new Measurement()
            {
                Total = targetDistance
            };

            return measurementValueService.FormattableValueFromMeasurement(measurement, null, "Total").ToString("U", CultureInfo.CurrentCulture);
        }
    }
}
