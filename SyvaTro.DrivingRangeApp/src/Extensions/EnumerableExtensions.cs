/*
 * General sequence helpers for picking at random, iterating, testing for emptiness and removing
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class EnumerableExtensions
    {
        public static T Random<T>(this IEnumerable<T> enumeration)
        {
            // Each element gets a fresh Guid as its sort key, so the whole sequence is sorted. An
            // empty sequence gives default.
            return enumeration.OrderBy(_ => Guid.NewGuid()).FirstOrDefault();
        }

        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action?.Invoke(item);
            }
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumeration)
        {
            return enumeration == null || !enumeration.Any();
        }

        public static IEnumerable<T> DistinctBy<T>(this IEnumerable<T> list, Func<T, object> propertySelector)
        {
            // Keeps the first element for each key, with groups in first-seen order.
            return list.GroupBy(propertySelector).Select(x => x.First());
        }
    }
}
