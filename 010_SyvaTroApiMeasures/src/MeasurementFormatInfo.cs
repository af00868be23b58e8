using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    /// <summary>
    /// Format descriptions keyed by property name; a later registration under the same name
    /// replaces the earlier one.
    /// </summary>
    public sealed class MeasurementFormatInfo<T> : Dictionary<string, MeasurementPropertyFormatInfo<T>>
    {
        private readonly ITitleProvider _titles;

        public MeasurementFormatInfo(ITitleProvider titles)
        {
            _titles = titles;
        }

        /// <summary>
        /// Copies every entry of the other instance, then applies each override in order, so the
        /// last override for a name wins.
        /// </summary>
        public MeasurementFormatInfo(MeasurementFormatInfo<T> other, params MeasurementFormatInfo<T>[] overrides)
            : base(other)
        {
            _titles = other._titles;
            foreach (var o in overrides.SelectMany(x => x.Values))
            {
                Add(o);
            }
        }

        private void Add(MeasurementPropertyFormatInfo<T> f)
        {
            // A replacing description that has no step range inherits the one already registered
            // under that name, so an override that only changes format or units keeps the input
            // range.
            if (TryGetValue(f.PropertyName, out var f2) && (f2.StepRange != null) && (f.StepRange == null))
            {
                f.StepRange = f2.StepRange;
            }

            this[f.PropertyName] = f;
        }

        public void Add<TQuantity, TUnit>(
            string propertyName,
            Func<T, Measure<TQuantity, TUnit>?> property,
            string format,
            StepRange stepRange = null)
            where TQuantity : IQuantity
            where TUnit : Unit<TQuantity>, new()
        {
            // Formats in the measure's own unit; no conversion is applied.
            Add(MeasurementPropertyFormatInfo<T>.Create(propertyName, property, format, _titles, stepRange));
        }

        public void Add<TQuantity, TUnit, TQuantity2, TUnit2>(
            string propertyName,
            Func<T, Measure<TQuantity, TUnit>?> property,
            string format,
            Func<Measure<TQuantity, TUnit>, Measure<TQuantity2, TUnit2>> unitConversion,
            StepRange stepRange = null)
            where TQuantity : IQuantity
            where TQuantity2 : IQuantity
            where TUnit : Unit<TQuantity>, new()
            where TUnit2 : Unit<TQuantity2>, new()
        {
            Add(MeasurementPropertyFormatInfo<T>.Create(propertyName, property, format, _titles, unitConversion, stepRange));
        }

        public void Add<TQuantity, TUnit>(Expression<Func<T, Measure<TQuantity, TUnit>?>> property, string format, StepRange stepRange = null)
            where TQuantity : IQuantity
            where TUnit : Unit<TQuantity>, new()
        {
            // The expression supplies the property name and its MeasureProperty attribute, and is
            // compiled once here to read the value.
            Add(MeasurementPropertyFormatInfo<T>.Create(
                Expressions.GetPropertyName(property),
                property.Compile(),
                format,
                _titles,
                stepRange,
                Expressions.GetMeasureProperties(property)));
        }

        public void Add<TQuantity, TUnit, TUnit2>(
            Expression<Func<T, Measure<TQuantity, TUnit>?>> property,
            string format,
            Func<Measure<TQuantity, TUnit>, Measure<TQuantity, TUnit2>> unitConversion,
            StepRange stepRange = null)
            where TQuantity : IQuantity
            where TUnit : Unit<TQuantity>, new()
            where TUnit2 : Unit<TQuantity>, new()
        {
            Add(MeasurementPropertyFormatInfo<T>.Create(
                Expressions.GetPropertyName(property),
                property.Compile(),
                format,
                _titles,
                unitConversion,
                stepRange,
                Expressions.GetMeasureProperties(property)));
        }
    }
}
