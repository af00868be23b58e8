/*
 * Defines one column of a measurement table. It reads a value from a measurement, converts numbers
 * between SI, the stored (base) unit and the display (formatted) unit, and supplies unit,
 * direction and title text. The Create factories build the internal subclass, which holds a getter
 * for the stored measure and a conversion to the display unit. FormattableMeasure wraps the
 * converted measure with the entry's number format so that it prints through ToString.
 * MeasurementFormatInfo sets StepRange, and MeasureProperty is set only through these factories.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    public abstract class MeasurementPropertyFormatInfo<TMeasurement> : IMeasurementPropertyFormatInfo
    {
        // A subclass that only names a column (no measure, no unit conversion) keeps these
        // defaults: no value, numbers unchanged, the short unit and the plain direction letter.
        public virtual IFormattableValue this[TMeasurement m] => null;
        public virtual IFormattableValue Format(double? value, UnitType unitType = UnitType.Base) => null;
        public virtual IFormattableValue Format<TQuantity, TUnit>(Measure<TQuantity, TUnit>? value)
            where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new() => null;
        public virtual double FromSi(double siValue) => siValue;
        public virtual double ToSi(double formattedValue) => formattedValue;
        public virtual double FromBaseUnit(double baseUnitValue) => baseUnitValue;
        public virtual double ToBaseUnit(double formattedValue) => formattedValue;
        public abstract string PropertyName { get; }
        public abstract string ShortUnit { get; }
        public virtual string VerboseUnit(double number, IFormatProvider formatProvider) => ShortUnit;
        public virtual string ShortDirection(char directionChar) => directionChar.ToString();
        public virtual string VerboseDirection(char directionChar) => directionChar.ToString();
        public abstract string Title { get; }
        public abstract string TitleShort { get; }
        public abstract string TranslatedTitle(CultureInfo cultureInfo, bool hyphenated = false, bool isShortTitle = false);
        
        /// <summary>
        /// Uses an identity conversion, so the display quantity and unit equal the stored ones.
        /// </summary>
        internal static MeasurementPropertyFormatInfo<TMeasurement> Create<TQuantity, TUnit>(
            string propertyName,
            Func<TMeasurement, Measure<TQuantity, TUnit>?> property,
            string format,
            ITitleProvider titleProvider,
            StepRange stepRange = null,
            MeasurePropertyAttribute measureProperty = null)
            where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new()
        {
            return new MeasurementPropertyFormatInfo<TMeasurement, TQuantity, TUnit, TQuantity, TUnit>
                       (propertyName, property, format, titleProvider, x => x)
            {
                StepRange = stepRange,
                MeasureProperty = measureProperty
            };
        }

        /// <summary>
        /// The conversion may change the quantity as well as the unit.
        /// </summary>
        internal static MeasurementPropertyFormatInfo<TMeasurement> Create<TQuantity, TUnit, TQuantity2, TUnit2>(
            string propertyName,
            Func<TMeasurement, Measure<TQuantity, TUnit>?> property,
            string format,
            ITitleProvider titleProvider,
            Func<Measure<TQuantity, TUnit>, Measure<TQuantity2, TUnit2>> unitConversion,
            StepRange stepRange = null,
            MeasurePropertyAttribute measureProperty = null)
            where TQuantity : IQuantity
            where TQuantity2 : IQuantity
            where TUnit : Unit<TQuantity>, new()
            where TUnit2 : Unit<TQuantity2>, new()
        {
            return new MeasurementPropertyFormatInfo<TMeasurement, TQuantity, TUnit, TQuantity2, TUnit2>
                       (propertyName, property, format, titleProvider, unitConversion)
            {
                StepRange = stepRange,
                MeasureProperty = measureProperty
            };
        }

        /// <summary>
        /// Internal set lets MeasurementFormatInfo copy a step range onto an override entry that
        /// lacks one.
        /// </summary>
        public StepRange StepRange { get; internal set; }
        /// <summary>
        /// Null for entries added by property name rather than by expression.
        /// </summary>
        public MeasurePropertyAttribute MeasureProperty { get; private set; }
    }

    [DebuggerDisplay("{DebuggerDisplay}")]
    internal class MeasurementPropertyFormatInfo<TMeasurement, TQuantity, TUnit, TQuantity2, TUnit2> : MeasurementPropertyFormatInfo<TMeasurement>
        where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new()
        where TQuantity2 : IQuantity where TUnit2 : Unit<TQuantity2>, new()
    {
        private readonly Func<TMeasurement, Measure<TQuantity, TUnit>?> _property;
        private readonly string _format;
        private readonly ITitleProvider _titleProvider;
        private readonly Func<Measure<TQuantity, TUnit>, Measure<TQuantity2, TUnit2>> _unitConversion;
        /// <summary>
        /// The soft hyphen, which titles may carry as a break hint. It is removed unless a
        /// hyphenated title is asked for.
        /// </summary>
        private const string hyphenationChar = "\xAD";

        public MeasurementPropertyFormatInfo(
            string propertyName,
            Func<TMeasurement, Measure<TQuantity, TUnit>?> property,
            string format,
            ITitleProvider titleProvider,
            Func<Measure<TQuantity, TUnit>, Measure<TQuantity2, TUnit2>> unitConversion)
        {
            _property = property;
            _format = format;
            _titleProvider = titleProvider;
            _unitConversion = unitConversion;
            PropertyName = propertyName;
        }

        /// <summary>
        /// A null property value gives a FormattableMeasure whose ToString returns null.
        /// </summary>
        public override IFormattableValue this[TMeasurement m] =>
            new FormattableMeasure<TQuantity2, TUnit2>(GetMeasure(m), _format);

        public override IFormattableValue Format(double? value, UnitType unitType = UnitType.Base)
        {
            // A missing value still yields an object, not null, so callers can format it without
            // checking.
            if (!value.HasValue)
            {
                return new FormattableMeasure<TQuantity2, TUnit2>(null, _format);
            }

            switch (unitType)
            {
                case UnitType.Base:
                    // The number is taken as the stored unit, turned into a Measure by implicit
                    // conversion, and then converted for display.
                    return new FormattableMeasure<TQuantity2, TUnit2>(_unitConversion(value.Value), _format);
                case UnitType.Si:
                    // SI input goes to the display unit through TUnit2.FromSi, back to the stored
                    // unit through ToBaseUnit, and then through the conversion. If the display
                    // unit's FromSi multiplies by 100, an input of 1.5 becomes 150 before
                    // ToBaseUnit.
                    return new FormattableMeasure<TQuantity2, TUnit2>(
                        _unitConversion((Measure<TQuantity, TUnit>)ToBaseUnit(FromSi(value.Value))),
                        _format);
                case UnitType.Formatted:
                    // A formatted number is already in the display unit. It is moved back to the
                    // stored unit first, so the conversion runs on the value it expects.
                    return new FormattableMeasure<TQuantity2, TUnit2>(_unitConversion(ToBaseUnit(value.Value)), _format);
                default:
                    throw new ArgumentOutOfRangeException(nameof(unitType), unitType, null);
            }
        }

        public override IFormattableValue Format<TQuantity3, TUnit3>(Measure<TQuantity3, TUnit3>? value)
        {
            // Only the raw number is used, and it is read as the stored unit TUnit. The argument's
            // own unit TUnit3 plays no part.
            return Format(value.HasValue ? value.Value.Value : null, UnitType.Base);
        }

        public override double FromSi(double siValue)
        {
            return new TUnit2().FromSi(siValue);
        }

        public override double ToSi(double formattedValue)
        {
            return new TUnit2().ToSi(formattedValue);
        }

        public override double FromBaseUnit(double baseUnitValue)
        {
            // These use the units' SI conversions, not the entry's conversion function, so they
            // match it only for a plain unit change. When the units are the same, the value passes
            // through exactly.
            if (typeof(TUnit) != typeof(TUnit2))
            {
                return new TUnit2().FromSi(new TUnit().ToSi(baseUnitValue));
            }

            return baseUnitValue;
        }

        public override double ToBaseUnit(double formattedValue)
        {
            if (typeof(TUnit) != typeof(TUnit2))
            {
                // Reverses FromBaseUnit: display unit to SI, then SI to the stored unit.
                return new TUnit().FromSi(new TUnit2().ToSi(formattedValue));
            }

            return formattedValue;
        }

        private Measure<TQuantity2, TUnit2>? GetMeasure(TMeasurement measurement)
        {
            var m = _property(measurement);
            // A missing measure stays null and the conversion is not called.
            if (!m.HasValue)
            {
                return null;
            }

            return _unitConversion(m.Value);
        }

        public override string PropertyName { get; }
        /// <summary>
        /// Units and directions come from the display type Measure&lt;TQuantity2, TUnit2&gt;, not
        /// the stored one.
        /// </summary>
        public override string ShortUnit => Measure<TQuantity2, TUnit2>.ShortUnit;
        public override string VerboseUnit(double number, IFormatProvider formatProvider)
            => Measure<TQuantity2, TUnit2>.VerboseUnit(number, formatProvider);
        public override string ShortDirection(char directionChar)
            => Measure<TQuantity2, TUnit2>.ShortDirection(directionChar);
        public override string VerboseDirection(char directionChar)
            => Measure<TQuantity2, TUnit2>.VerboseDirection(directionChar);

        /// <summary>
        /// The provider's indexer returns the title in its default culture. The short title uses
        /// the key PropertyName followed by Short.
        /// </summary>
        public override string Title => _titleProvider[PropertyName];
        public override string TitleShort => _titleProvider[PropertyName + "Short"];

        public override string TranslatedTitle(CultureInfo cultureInfo, bool hyphenated = false, bool isShortTitle = false)
        {
            // The short variant is chosen by the same key suffix as TitleShort.
            var s = _titleProvider.TranslatedTitle(PropertyName + (isShortTitle ? "Short" : string.Empty), cultureInfo);
            if (hyphenated)
            {
                return s;
            }
            // Removing soft hyphens gives a plain title for callers that do not want break hints.
            return s.Replace(hyphenationChar, "");
        }


        /// <summary>
        /// The text the debugger shows for an entry: name, title and short unit.
        /// </summary>
        private string DebuggerDisplay => PropertyName + " : " + Title + " (" + ShortUnit + ")";
    }

    class FormattableMeasure<TQuantity, TUnit> : IFormattableValue, IFormattable
        where TQuantity : IQuantity
        where TUnit : Unit<TQuantity>, new()
    {
        private readonly Measure<TQuantity, TUnit>? _measure;
        private readonly string _valueFormat;

        public FormattableMeasure(Measure<TQuantity, TUnit>? measure, string valueFormat)
        {
            _measure = measure;
            _valueFormat = valueFormat;
        }

        /// <summary>
        /// The number is in the display unit, after conversion.
        /// </summary>
        public double? Value => _measure?.Value;

        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// A missing measure prints as null, not as an empty string.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (!_measure.HasValue)
            {
                return null;
            }

            if (format == null)
            {
                format = _valueFormat;
            }
            else
            {
                // A caller's format is appended to the value format. With "0.0" and "(LR)", the
                // measure receives "0.0(LR)".
                format = _valueFormat + format;
            }

            return _measure?.ToString(format, formatProvider);
        }
    }
}
