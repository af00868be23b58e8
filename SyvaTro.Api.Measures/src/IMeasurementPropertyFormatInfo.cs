/*
 * Describes how one measure property is shown. It converts numbers between SI, base and formatted
 * units, wraps them as IFormattableValue, and supplies unit, direction and title strings,
 * including culture-specific titles. It also exposes the property name, its
 * MeasurePropertyAttribute and a StepRange.
 */
using System;
using System.Runtime.CompilerServices;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix",
        Justification = "This is not a Stream.")]
    public interface IMeasurementPropertyFormatInfo
    {
        /// <summary>
        /// Without a unitType, the raw double is taken as a base-unit value; pass Si or Formatted
        /// when it is already in another unit.
        /// </summary>
        IFormattableValue Format(double? value, UnitType unitType = UnitType.Base);

        IFormattableValue Format<TQuantity, TUnit>(Measure<TQuantity, TUnit>? value)
            where TQuantity : IQuantity
            where TUnit : Unit<TQuantity>, new();

        double FromSi(double siValue);

        double ToSi(double formattedValue);

        double FromBaseUnit(double baseUnitValue);

        double ToBaseUnit(double formattedValue);

        StepRange StepRange { get; }

        MeasurePropertyAttribute MeasureProperty { get; }

        string PropertyName { get; }

        string ShortUnit { get; }

        string VerboseUnit(double number, IFormatProvider formatProvider);

        string ShortDirection(char directionChar);

        string VerboseDirection(char directionChar);

        string Title { get; }

        string TitleShort { get; }

        string TranslatedTitle(System.Globalization.CultureInfo cultureInfo, bool hyphenated = false, bool isShortTitle = false);
    }
}
