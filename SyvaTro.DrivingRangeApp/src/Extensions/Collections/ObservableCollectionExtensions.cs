/*
 * Binary search over an ObservableCollection that must already be sorted by the same comparer. It
 * returns a match's index or, when there is no match, the bitwise complement of the insertion
 * point.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    public static class ObservableCollectionExtensions
    {
        public static int BinarySearch<T>(this ObservableCollection<T> items, T value, IComparer<T> comparer)
        {
            return BinarySearch(items, 0, items.Count, value, comparer);
        }

        public static int BinarySearch<T>(ObservableCollection<T> items, int startIndex, int length, T value, IComparer<T> comparer)
        {
            var low = startIndex;
            var high = startIndex + length - 1;

            while (low <= high)
            {
                // Adding half the gap to low avoids the int overflow that low + high could reach.
                var middle = low + ((high - low) >> 1);
                var c = comparer.Compare(items[middle], value);

                if (c == 0)
                {
                    return middle;
                }

                if (c < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }

            // For items 1, 3, 5 and value 4, low ends at 2 and ~2 = -3 is returned; a caller takes
            // ~(-3) = 2 as the insertion index. An empty range returns ~startIndex.
            return ~low;
        }
    }
}
