/*
 * Builds evenly spaced values between a minimum and a maximum for a measurement property. It turns
 * them into display records that carry formatted, SI and base-unit numbers plus text, and it
 * checks or snaps a value against such a range. MakeStepRange produces the raw values and the
 * GetStepRangeDisplayValues overloads wrap them. ValidateStepRange compares a value with bounds in
 * formatted units, and FindStepRange searches the resulting records. Step arithmetic happens in
 * the formatted unit, so inputs in other unit types are first converted through prop.Format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SyvaTro.Api.Measures
{
    public static class StepRangeExtensions
    {
        /// <summary>
        /// Values are produced in the formatted unit. When unitType is not Formatted, min, max and
        /// step are converted first, and each conversion must yield a number or reading
        /// .Value.Value throws.
        /// </summary>
        public static IEnumerable<IFormattableValue> MakeStepRange(this IMeasurementPropertyFormatInfo prop, double min, double max, double step, UnitType unitType = UnitType.Formatted)
        {
            var stepRanges = new List<IFormattableValue>();

            if (unitType != UnitType.Formatted)
            {
                min = prop.Format(min, unitType).Value.Value;
                max = prop.Format(max, unitType).Value.Value;
                step = prop.Format(step, unitType).Value.Value;
            }

            // Rounding the quotient to 9 decimals before flooring absorbs floating-point error.
            // For min 0, max 0.3 and step 0.1 the quotient is 2.9999999999999996, which rounds to
            // 3, so the loop yields 0, 0.1, 0.2 and 0.3 instead of stopping at 0.2.
            var stepCount = Math.Floor(Math.Round((max - min) / step, 9));

            // The bound is inclusive, so max itself is emitted when it lies on a step.
            for (var i = 0; i <= stepCount; i++)
            {
                // Each value is computed from min rather than by adding step repeatedly, so
                // rounding error does not accumulate across iterations.
                var stepValue = min + (i * step);

                // Values whose formatted result has no number are skipped, so the result can hold
                // fewer than stepCount + 1 entries.
                var formattableValue = prop.Format(stepValue, UnitType.Formatted);
                if (formattableValue?.Value.HasValue == true)
                    stepRanges.Add(formattableValue);
            }

            return stepRanges;
        }

        /// <summary>
        /// Falls back to the property's own StepRange when none is passed and treats its bounds as
        /// already formatted. Returns an empty list when neither exists.
        /// </summary>
        public static IEnumerable<StepRangeDisplayValue> GetStepRangeDisplayValues(this IMeasurementPropertyFormatInfo prop, string format = null, CultureInfo cultureInfo = null, StepRange stepRange = null)
        {
            if (stepRange == null)
                stepRange = prop.StepRange;

            if (stepRange != null)
            {
                return prop.GetStepRangeDisplayValues(stepRange.Min, stepRange.Max, stepRange.Step, UnitType.Formatted, format, cultureInfo);
            }

            IEnumerable<StepRangeDisplayValue> list = new List<StepRangeDisplayValue>();
            return list;
        }

        public static IEnumerable<StepRangeDisplayValue> GetStepRangeDisplayValues(this IMeasurementPropertyFormatInfo prop, double min, double max, double step, UnitType unitType = UnitType.Formatted, string format = null, CultureInfo cultureInfo = null)
        {
            if(cultureInfo == null)
                cultureInfo = CultureInfo.CurrentCulture;

            // Select is lazy, so the SI and base-unit conversions run each time the result is
            // enumerated. Reading s.Value.Value is safe here because MakeStepRange keeps only
            // values that have a number.
            return prop.MakeStepRange(min, max, step, unitType)
                .Select(s => new StepRangeDisplayValue
                {
                    FormattedValue = s.Value.Value,
                    SiValue = prop.ToSi(s.Value.Value),
                    BaseUnitValue = prop.ToBaseUnit(s.Value.Value),
                    DisplayValue = s.ToString(format, cultureInfo)
                });
        }

        /// <summary>
        /// Builds one entry per property returned by GetMeasurePropertiesWithStepRange, keyed by
        /// the property itself. A stepRange passed here replaces the range of every property.
        /// </summary>
        public static IReadOnlyDictionary<IMeasurementPropertyFormatInfo, IEnumerable<StepRangeDisplayValue>> GetStepRangeDisplayValues<TMeasurement>(this MeasurementFormatInfo<TMeasurement> measurement, string format = null, CultureInfo cultureInfo = null, StepRange stepRange = null)
        {
            return measurement.GetMeasurePropertiesWithStepRange().ToDictionary(
                k => k, 
                v => v.GetStepRangeDisplayValues(format, cultureInfo, stepRange));
        }

        public static StepRangeState ValidateStepRange<T>(this MeasurementPropertyFormatInfo<T> prop, T measurement, double? min = null, double? max = null, UnitType unitType = UnitType.Formatted, UnitType? unitTypeForMinMax = null)
        {
            // A measurement with no value for this property passes null and comes back as
            // Disabled.
            return prop.ValidateStepRange(prop[measurement]?.Value, min, max, unitType, unitTypeForMinMax);
        }

        /// <summary>
        /// Validate the value of a property to determine if it matches the step range. The result also depends on the unitType and unitTypeForMinMax
        /// </summary>
        /// <remarks>
        /// When comparing step ranges with UnitType.Formatted the unitType and unitTypeForMinMax should always be the same.
        /// When comparing step ranges with UnitType.Si/Base the unitType and unitTypeForMinMax may differ if different unit conversions should be applied to min/max
        /// </remarks>
        public static StepRangeState ValidateStepRange(this IMeasurementPropertyFormatInfo prop, double? value, double? min = null, double? max = null, UnitType unitType = UnitType.Formatted, UnitType? unitTypeForMinMax = null)
        {
            if (prop?.StepRange == null)
                return StepRangeState.Disabled;

            if (!value.HasValue)
            {
                return StepRangeState.Disabled;
            }

            var formattableValue = prop.Format(value, unitType);
            // Explicit bounds are converted with unitTypeForMinMax, or with unitType when that is
            // null. Omitted bounds come from the property's StepRange, which is already in
            // formatted units. For example, an SI value with SI min and max needs only unitType
            // Si.
            var formattedMin = min != null ? prop.Format(min, unitTypeForMinMax ?? unitType) : prop.Format(prop.StepRange.Min, UnitType.Formatted);
            var formattedMax = max != null ? prop.Format(max, unitTypeForMinMax ?? unitType) : prop.Format(prop.StepRange.Max, UnitType.Formatted);

            return prop.ValidateStepRange(formattableValue, formattedMin, formattedMax);
        }

        public static StepRangeState ValidateStepRange(this IMeasurementPropertyFormatInfo prop, IFormattableValue formattableValue, IFormattableValue formattedMin, IFormattableValue formattedMax)
        {
            if (prop?.StepRange == null || 
                formattableValue == null || formattableValue.Value == null || 
                formattedMin == null || formattedMin.Value == null ||
                formattedMax == null || formattedMax.Value == null)
            {
                return StepRangeState.Disabled;
            }

            // Only the bounds are checked, inclusively; whether the value lies on a step is not
            // tested.
            if (formattableValue.Value >= formattedMin.Value && formattableValue.Value <= formattedMax.Value)
                return StepRangeState.Inside;

            // string has less precision than double...
            var value = formattableValue.ToString(null, CultureInfo.InvariantCulture);
            var min = formattedMin.ToString(null, CultureInfo.InvariantCulture);
            var max = formattedMax.ToString(null, CultureInfo.InvariantCulture);

            // A value just outside a bound still counts as Inside when its invariant-culture text
            // equals the bound's text, for example when the formatter prints both a max of 10 and
            // a value of 10.0000001 as "10".
            if (value == min || value == max)
                return StepRangeState.Inside;

            return StepRangeState.Outside;
        }

        /// <summary>
        /// Expects values sorted ascending by displayValueCallback. Returns null for an empty
        /// sequence and clamps values outside the range to the first or last record. Returns an
        /// exact match when the binary search finds one, and otherwise the nearer neighbour.
        /// </summary>
        public static StepRangeDisplayValue FindStepRange(this IEnumerable<StepRangeDisplayValue> values, double compareValue, Func<StepRangeDisplayValue, double> displayValueCallback)
        {
            // Copying into a list enumerates the source once and gives indexed access for the
            // binary search.
            List<StepRangeDisplayValue> stepRanges = new List<StepRangeDisplayValue>(values);

            if (!stepRanges.Any())
                return null;

            if (stepRanges.Count == 1)
                return stepRanges.First();

            if (compareValue < displayValueCallback(stepRanges.First()))
                return stepRanges.First();

            if (compareValue > displayValueCallback(stepRanges.Last()))
                return stepRanges.Last();

            #region Binary Search

            int start = 0;
            int end = stepRanges.Count - 1;

            while (start <= end)
            {
                // Finding the mid position of the list
                int mid = (end + start) / 2;

                // if the element is smaller then the 
                // middle element Then it means 
                // the element is left side of the list
                if (compareValue < displayValueCallback(stepRanges[mid]))
                    end = mid - 1;

                    // if the element is greater then the 
                    // middle element Then it means 
                    // the element is right side of the list
                else if (compareValue > displayValueCallback(stepRanges[mid]))
                    start = mid + 1;

                else
                    return stepRanges[mid];
            }

            #endregion

            // After the search end + 1 == start. Because compareValue lies strictly between the
            // first and last values, both indexes are valid, and ties go to the lower record. For
            // values 0, 10, 20 and compareValue 14, the loop ends with start at 20 and end at 10;
            // since 6 is not less than 4, the record for 10 is returned.
            if (displayValueCallback(stepRanges[start]) - compareValue < compareValue - displayValueCallback(stepRanges[end]))
                return stepRanges[start];

            return stepRanges[end];
        }

        public static StepRangeDisplayValue FindStepRange(this IEnumerable<StepRangeDisplayValue> values, double value, UnitType unitType = UnitType.Base)
        {
            Func<StepRangeDisplayValue, double> displayValue;

            // Selects which number of each record is compared. Base is the default, and any other
            // enum value throws.
            switch (unitType)
            {
                case UnitType.Base:
                    displayValue = v => v.BaseUnitValue;
                    break;
                case UnitType.Si:
                    displayValue = v => v.SiValue;
                    break;
                case UnitType.Formatted:
                    displayValue = v => v.FormattedValue;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unitType), unitType, null);
            }

            return values.FindStepRange(value, displayValue);
        }

        public static StepRangeDisplayValue FindStepRangeOrDefault(this IEnumerable<StepRangeDisplayValue> values, double value, UnitType unitType = UnitType.Base)
        {
            var stepRangeDisplayValue = values.FindStepRange(value, unitType);

            // A null result falls back to the first record, which is itself null for an empty
            // sequence.
            return stepRangeDisplayValue ?? values.FirstOrDefault();
        }
    }
}
