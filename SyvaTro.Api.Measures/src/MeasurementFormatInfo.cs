/*
 * Maps each measure property name of T to a format entry that reads the property, converts it to a
 * display unit and carries a number format. The constructor fills the table with each nullable
 * Measure property of T in its stored unit. Setting a group formatter re-adds every property in
 * that group with the unit the formatter produces. AddProperty finds that unit by calling the
 * formatter on a sample value and then calls the generic AddConverted through reflection. The copy
 * constructor and Add merge override entries, and an existing step range survives when the
 * override has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    public sealed class MeasurementFormatInfo<T> : Dictionary<string, MeasurementPropertyFormatInfo<T>>
    {
        /// <summary>
        /// Shared with every entry created here and passed on to copies and sums.
        /// </summary>
        private readonly ITitleProvider _titles;

        /// <summary>
        /// Starts with every measure property of T in its own unit; the formatters below then move
        /// groups of them to other units.
        /// </summary>
        public MeasurementFormatInfo(ITitleProvider titles)
        {
            _titles = titles;
            foreach (var p in MeasureProperties())
            {
                AddProperty(p, null);
            }
        }

        /// <summary>
        /// Backing fields that the getters return and operator + reads. The two plus-minus
        /// formatters are stored but never applied to entries.
        /// </summary>
        private Func<dynamic, object> _speedFormatter;
        private Func<dynamic, object> _lengthFormatter;
        private Func<dynamic, object> _apexPointFormatter;
        private Func<dynamic, object> _offsetFormatter;
        private Func<dynamic, object> _sideFormatter;

        /// <summary>
        /// Each formatter converts one group of properties: speeds; offsets (club lengths); sides
        /// (names ending in Side, and Curve); apex points (names ending in Height); lengths (the
        /// other lengths). The plus-minus formatters are kept for values that T does not hold.
        /// </summary>
        public Func<dynamic, object> SpeedFormatter
        {
            get => _speedFormatter;
            // The assignment stores the formatter before Apply re-adds the group. Setting null
            // re-adds the group in its stored unit. The predicate receives the property and its
            // quantity type.
            set => Apply(_speedFormatter = value, (p, q) => q == typeof(Speed));
        }

        public Func<dynamic, object> LengthFormatter
        {
            get => _lengthFormatter;
            set => Apply(_lengthFormatter = value, (p, q) => q == typeof(Length) && LengthGroup(p) == 0);
        }

        public Func<dynamic, object> ApexPointFormatter
        {
            get => _apexPointFormatter;
            set => Apply(_apexPointFormatter = value, (p, q) => q == typeof(Length) && LengthGroup(p) == 1);
        }

        public Func<dynamic, object> SideFormatter
        {
            get => _sideFormatter;
            set => Apply(_sideFormatter = value, (p, q) => q == typeof(Length) && LengthGroup(p) == 2);
        }

        public Func<dynamic, object> OffsetFormatter
        {
            get => _offsetFormatter;
            set => Apply(_offsetFormatter = value, (p, q) => q == typeof(Length) && LengthGroup(p) == 3);
        }

        public Func<dynamic, object> PlusMinusFormatter { get; set; }

        public Func<dynamic, object> PlusMinusWidthFormatter { get; set; }

        /// <summary>
        /// The right table's formatters win where it has them, so a speed table added to a length
        /// table gives both.
        /// </summary>
        public static MeasurementFormatInfo<T> operator +(MeasurementFormatInfo<T> left, MeasurementFormatInfo<T> right)
        {
            // The sum is rebuilt from T's properties and the chosen formatters, with titles taken
            // from left. Entries added through Add, and any step ranges on left or right, are not
            // carried over. Each setter in the initializer re-adds its group in turn.
            return new MeasurementFormatInfo<T>(left._titles)
            {
                SpeedFormatter = right.SpeedFormatter ?? left.SpeedFormatter,
                LengthFormatter = right.LengthFormatter ?? left.LengthFormatter,
                ApexPointFormatter = right.ApexPointFormatter ?? left.ApexPointFormatter,
                SideFormatter = right.SideFormatter ?? left.SideFormatter,
                OffsetFormatter = right.OffsetFormatter ?? left.OffsetFormatter,
                PlusMinusFormatter = right.PlusMinusFormatter ?? left.PlusMinusFormatter,
                PlusMinusWidthFormatter = right.PlusMinusWidthFormatter ?? left.PlusMinusWidthFormatter
            };
        }

        private static IEnumerable<PropertyInfo> MeasureProperties()
        {
            // Only properties typed as a nullable Measure<,> are taken. Other properties never get
            // an entry.
            return typeof(T).GetProperties().Where(p => p.PropertyType.IsNullable() && p.PropertyType.AsNonNullable().IsConstructedGeneric(typeof(Measure<,>)));
        }

        private static int LengthGroup(PropertyInfo p)
        {
            // The Club category is checked first. A club property whose name ends in Side or
            // Height still goes to group 3, the offset formatter.
            if ((Attribute.GetCustomAttribute(p, typeof(MeasurePropertyAttribute)) as MeasurePropertyAttribute)?.MeasureCategory == MeasureCategory.Club)
            {
                return 3;
            }

            // Because || binds tighter than the conditional operator, a name ending in Side, or
            // exactly Curve, gives 2. Otherwise a name ending in Height gives 1, and everything
            // else gives 0.
            return p.Name.EndsWith("Side") || p.Name == "Curve" ? 2 : p.Name.EndsWith("Height") ? 1 : 0;
        }

        private void Apply(Func<dynamic, object> formatter, Func<PropertyInfo, Type, bool> group)
        {
            // The first generic argument of Measure<,> is the quantity type that the group
            // predicates test.
            foreach (var p in MeasureProperties().Where(p => group(p, p.PropertyType.AsNonNullable().GenericTypeArguments[0])))
            {
                AddProperty(p, formatter);
            }
        }

        private void AddProperty(PropertyInfo p, Func<dynamic, object> formatter)
        {
            var types = p.PropertyType.AsNonNullable().GenericTypeArguments;
            // The formatter's result on a sample value tells the unit it converts to.
            var unit2 = formatter == null ? types[1] : formatter(Activator.CreateInstance(p.PropertyType.AsNonNullable())).GetType().GenericTypeArguments[1];
            // Reflection supplies the quantity, source unit and target unit as type arguments that
            // are only known at run time.
            typeof(MeasurementFormatInfo<T>).GetMethod(nameof(AddConverted), BindingFlags.NonPublic | BindingFlags.Instance)
                .MakeGenericMethod(types[0], types[1], unit2)
                .Invoke(this, new object[] { p, formatter });
        }

        private void AddConverted<TQuantity, TUnit, TUnit2>(PropertyInfo p, Func<dynamic, object> formatter)
            where TQuantity : IQuantity
            where TUnit : Unit<TQuantity>, new()
            where TUnit2 : Unit<TQuantity>, new()
        {
            var x = Expression.Parameter(typeof(T));
            // Builds the expression x => x.Property so that the expression overload of Add can
            // take the name and attribute from it.
            var property = Expression.Lambda<Func<T, Measure<TQuantity, TUnit>?>>(Expression.Property(x, p), x);
            // Sides and directions show their sign as L or R; ratios take two decimals and spin none.
            var format = (typeof(TUnit) == typeof(Factor) ? "0.00" : typeof(TUnit) == typeof(RevolutionsPerMinute) ? "0" : "0.0")
                + (p.Name.EndsWith("Side") || p.Name.EndsWith("Direction") || p.Name == "Curve" ? "(LR)" : "");
            // Without a formatter, TUnit2 equals TUnit, so the cast through object only retypes
            // the measure. With a formatter, its boxed result is unboxed to the target type.
            Add(property, format, m => formatter == null ? (Measure<TQuantity, TUnit2>)(object)m : (Measure<TQuantity, TUnit2>)formatter(m));
        }

        public MeasurementFormatInfo(MeasurementFormatInfo<T> other, params MeasurementFormatInfo<T>[] overrides)
            : base(other)
        {
            _titles = other._titles;
            // Overrides apply in array order. A later table replaces an earlier one for the same
            // property name.
            foreach (var o in overrides.SelectMany(x => x.Values))
            {
                Add(o);
            }
        }

        private void Add(MeasurementPropertyFormatInfo<T> f)
        {
            // Here the incoming entry object itself receives the existing StepRange. Any table
            // already holding that entry sees the change too.
            if (TryGetValue(f.PropertyName, out var existing) && (existing.StepRange != null) && (f.StepRange == null))
            {
                f.StepRange = existing.StepRange;
            }

            // The indexer replaces an existing key, where Dictionary.Add would throw on a
            // duplicate.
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
            // Entries added by name get no MeasurePropertyAttribute, because there is no property
            // expression to read it from.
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
            // The name and attribute come from the expression, and the entry keeps the compiled
            // delegate. Compiling happens on each call.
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
