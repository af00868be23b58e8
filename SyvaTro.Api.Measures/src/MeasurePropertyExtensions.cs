/*
 * Reads MeasurePropertyAttribute through reflection on the measurement type of a
 * MeasurementFormatInfo and returns its entries grouped by category, ordered by preferred sort
 * order, or filtered to those with a step range. It also gets and sets measure properties by name
 * on any object. The grouping and ordering methods look up each attributed property's entry by
 * property name, so the table must hold an entry under every such name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    public static class MeasurePropertyExtensions
    {
        public static IReadOnlyDictionary<MeasureCategory, IReadOnlyList<IMeasurementPropertyFormatInfo>> GetMeasurePropertiesSortedByCategory<TMeasurement>(
            this MeasurementFormatInfo<TMeasurement> measurement, CultureInfo cultureInfo = null, bool hyphenated = false, bool isShortTitle = false)
        {
            var retDict = new Dictionary<MeasureCategory, IReadOnlyList<IMeasurementPropertyFormatInfo>>();

            // MeasurementFormatInfo is sealed, so the runtime type is exactly
            // MeasurementFormatInfo<TMeasurement> and its first generic argument is the
            // measurement type.
            var typeOfActualMeasurement = measurement.GetType().GetGenericArguments()[0];
            var typeProperties = typeOfActualMeasurement.GetProperties();
            var attributedProperties = typeProperties.Where(p => Attribute.IsDefined(p, typeof(MeasurePropertyAttribute)));

            foreach (var p in attributedProperties)
            {
                var measureProp = Attribute.GetCustomAttribute(p, typeof(MeasurePropertyAttribute)) as MeasurePropertyAttribute;
                if (measureProp is null)
                {
                    // ? Not expected to reach here since the attributed properties were sifted through already.
                    continue;
                }

                if (!retDict.ContainsKey(measureProp.MeasureCategory))
                {
                    retDict.Add(measureProp.MeasureCategory, new List<IMeasurementPropertyFormatInfo>());
                }

                // The cast holds because every value added above is a List.
                var dictValue = (List<IMeasurementPropertyFormatInfo>) retDict[measureProp.MeasureCategory];
                // The dictionary indexer throws KeyNotFoundException when an attributed property
                // has no entry, for example one that is not a nullable Measure and so was never
                // added by the constructor.
                dictValue.Add(measurement[p.Name]);
            }

            // Lastly sort the lists.
            foreach (var list in retDict)
            {
                ((List<IMeasurementPropertyFormatInfo>) list.Value).Sort((a,b) =>
                {
                    // With a culture, the lists are ordered by the translated, possibly short and
                    // hyphenated, title. Without one they use Title from the provider's default
                    // culture. Both comparisons are ordinal, so uppercase letters sort before
                    // lowercase ones.
                    if (cultureInfo != null)
                    {
                        return string.Compare(a.TranslatedTitle(cultureInfo, hyphenated, isShortTitle), b.TranslatedTitle(cultureInfo, hyphenated, isShortTitle), StringComparison.Ordinal);
                    }
                    return string.Compare(a.Title, b.Title, StringComparison.Ordinal);
                });
            }

            return retDict;
        }

        public static IReadOnlyList<IMeasurementPropertyFormatInfo> GetMeasurePropertiesByPreferredSortOrder<TMeasurement>(
            this MeasurementFormatInfo<TMeasurement> measurement)
        {
            var typeOfActualMeasurement = measurement.GetType().GetGenericArguments()[0];
            var typeProperties = typeOfActualMeasurement.GetProperties();
            var attributedProperties = typeProperties.Where(p => Attribute.IsDefined(p, typeof(MeasurePropertyAttribute)));
            
            // The key is int?, and null keys sort before any number. Properties given no order
            // therefore come first. OrderBy is stable, so ties keep the order in which reflection
            // returned the properties.
            var properties = attributedProperties.OrderBy(p =>
                    {
                        var measureProp = Attribute.GetCustomAttribute(p, typeof(MeasurePropertyAttribute)) as MeasurePropertyAttribute;
                        return measureProp?.PreferredSortOrder;
                    })
                .Select(p => measurement[p.Name]);
            return properties.ToList();
        }

        public static IReadOnlyList<IMeasurementPropertyFormatInfo> GetMeasurePropertiesWithStepRange<TMeasurement>(
            this MeasurementFormatInfo<TMeasurement> measurement)
        {
            // The result follows the dictionary's enumeration order and keeps only entries whose
            // StepRange was set directly or inherited from an overridden entry.
            return measurement
                .Where(i => i.Value.StepRange != null)
                .Select(i => i.Value)
                .ToList();
        }

        public static Measure<TQuantity, TUnit>? GetPropertyInternal<TQuantity, TUnit>(this object measurement, string formatInfo)
            where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new()
        {
            // Only public instance properties are found. A missing name throws instead of
            // returning null.
            var propInfo = measurement.GetType().GetProperty(formatInfo, BindingFlags.Public | BindingFlags.Instance);
            if (propInfo == null)
            {
                throw new ArgumentNullException($"Property {formatInfo} not found on " + measurement.GetType().FullName);
            }

            // The as-cast gives null both when the property holds null and when it holds a
            // different Measure type.
            return propInfo.GetValue(measurement) as Measure<TQuantity, TUnit>?;
        }

        public static double? GetPropertyInternal(this object measurement, string formatInfo)
        {
            var measureProperty = measurement.GetType().GetProperty(formatInfo, BindingFlags.Public | BindingFlags.Instance);
            if (measureProperty == null)
            {
                throw new ArgumentNullException($"Property {formatInfo} not found on " + measurement.GetType().FullName);
            }
            var measureValue = measureProperty.GetValue(measurement);
            // Reads the held value's public Value property by name. The result is null when the
            // property value is null, when it has no such member, or when Value is not a double.
            var measureValueProperty = measureValue?.GetType().GetProperty("Value", BindingFlags.Public | BindingFlags.Instance);
            return measureValueProperty?.GetValue(measureValue) as double?;
        }

        public static void SetPropertyInternal<T>(this object measurement, string formatInfo, IEquatable<T> value)
        {
            if (measurement == null) 
                throw new ArgumentNullException(nameof(measurement));
            if (formatInfo == null)
                throw new ArgumentNullException(nameof(formatInfo));

            var propInfo = measurement.GetType().GetProperty(formatInfo, BindingFlags.Public | BindingFlags.Instance);
            if (propInfo == null)
            {
                throw new ArgumentNullException($"Property {formatInfo} not found on " + measurement.GetType().FullName);
            }

            // A null value is assigned as is, so the property's type must accept null.
            if (value == null)
            {
                propInfo.SetValue(measurement, null);
                return;
            }

            object actualValue;
            // Unwrapping Nullable lets a value of type Measure match a property declared as
            // Measure?.
            var propType = Nullable.GetUnderlyingType(propInfo.PropertyType) ?? propInfo.PropertyType;
            // The check compares exact runtime types. Any other type goes through op_Implicit or
            // Convert.ChangeType.
            if (propType == value.GetType())
                actualValue = value;
            else if (propType.IsConstructedGeneric(typeof(Measure<,>)))
            {
                // The value is handed to the Measure type's public static conversion operator, so
                // it must be of that operator's parameter type.
                var op = propType.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static);
                actualValue = op.Invoke(null, new object[] {value});
            }
            else
                actualValue = Convert.ChangeType(value, propType);

            propInfo.SetValue(measurement, actualValue);
        }
    }
}
