/*
 * Marks a property as a measure with a category, normalizable and extended flags, and an optional
 * preferred sort order. The extension methods read it through reflection to group and order format
 * entries.
 */
using System;

namespace SyvaTro.Api.Measures
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MeasurePropertyAttribute : Attribute
    {
        private readonly int? _preferredSortOrder;
        public int? PreferredSortOrder => _preferredSortOrder;

        public MeasureCategory MeasureCategory { get; }
        public bool IsNormalizable { get; }

        public bool IsExtended { get; }

        public MeasurePropertyAttribute(
            MeasureCategory measureCategory,
            bool isNormalizable = false,
            bool isExtended = false)
            : this(measureCategory, 0, isNormalizable, isExtended)
        {
            // The chained constructor has already stored 0. Resetting to null leaves
            // PreferredSortOrder empty when no order is given, and OrderBy puts null keys ahead of
            // every number.
            _preferredSortOrder = null;
        }

        public MeasurePropertyAttribute(
            MeasureCategory measureCategory,
            int preferredSortOrder,
            bool isNormalizable = false,
            bool isExtended = false)
        {
            _preferredSortOrder = preferredSortOrder;
            MeasureCategory = measureCategory;
            IsNormalizable = isNormalizable;
            IsExtended = isExtended;
        }
    }
}
