/*
 * Keeps a list of the measurements added to it. After every add or remove, it uses reflection to
 * recompute each nullable Measure-typed property of ProMeasurement from the values those
 * measurements hold. Time becomes the time of the most recently added measurement, or the default
 * time when the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    /// <summary>
    /// A measurement whose values are the average, or the standard deviation, of the measurements
    /// added to it, property by property; a property no added measurement has stays null.
    /// </summary>
    public class AverageMeasurement : ProMeasurement
    {
        /// <summary>
        /// Computed once for the type. It selects only writable ProMeasurement properties whose
        /// nullable underlying type name starts with Measure.
        /// </summary>
        private static readonly PropertyInfo[] MeasureProperties = typeof(ProMeasurement).GetProperties()
            .Where(p => p.CanWrite && Nullable.GetUnderlyingType(p.PropertyType)?.Name.StartsWith("Measure") == true)
            .ToArray();

        private readonly AverageMeasurementKind _kind;
        /// <summary>
        /// Duplicates are allowed, so adding the same instance twice counts its values twice.
        /// Remove drops only one occurrence.
        /// </summary>
        private readonly List<BaseMeasurement> _measurements = new List<BaseMeasurement>();

        public AverageMeasurement(AverageMeasurementKind kind)
        {
            _kind = kind;
        }

        public void AddMeasurement(BaseMeasurement measurement)
        {
            // A null is ignored, and no recalculation happens.
            if (measurement == null)
            {
                return;
            }

            _measurements.Add(measurement);
            Update();
        }

        public void RemoveMeasurement(BaseMeasurement measurement)
        {
            if (measurement != null && _measurements.Remove(measurement))
            {
                Update();
            }
        }

        private void Update()
        {
            Time = _measurements.LastOrDefault()?.Time ?? default;
            foreach (var property in MeasureProperties)
            {
                // Skips measurements that are not instances of the property's declaring type and
                // measurements whose value is null. It then reads each measure's Value through
                // reflection, which must unbox as a double.
                var values = _measurements.Where(property.DeclaringType.IsInstanceOfType).Select(m => property.GetValue(m)).Where(v => v != null)
                    .Select(v => (double)v.GetType().GetProperty("Value").GetValue(v)).ToList();
                var measureType = Nullable.GetUnderlyingType(property.PropertyType);
                // Builds the result through a constructor of the measure type that takes one
                // double. A property with no values is reset to null.
                property.SetValue(this, values.Count == 0 ? null : Activator.CreateInstance(measureType, Calculate(values)));
            }
        }

        private double Calculate(IReadOnlyList<double> values)
        {
            if (_kind == AverageMeasurementKind.Average)
            {
                return values.Average();
            }

            // Standard deviation (Welford): one pass keeping the running mean and the sum of squared
            // differences.
            double mean = 0, squares = 0;
            for (var i = 0; i < values.Count; i++)
            {
                var delta = values[i] - mean;
                // Worked example for values 2 and 4. Step 0: delta 2, mean 2, squares 0. Step 1:
                // delta 2, mean 3, squares 0 + 2·(4−3) = 2.
                mean += delta / (i + 1);
                squares += delta * (values[i] - mean);
            }

            // Sample deviation divides by n−1, so the example gives √(2/1) ≈ 1.414. A single value
            // gives 0.
            return values.Count < 2 ? 0 : Math.Sqrt(squares / (values.Count - 1));
        }
    }
}
