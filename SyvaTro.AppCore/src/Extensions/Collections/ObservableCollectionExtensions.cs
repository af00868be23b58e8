/*
 * Keeps an ObservableCollection in sorted order by placing new or changed items at the position a
 * binary search finds, so the list never needs a full re-sort. AddSorted and Update assume the
 * list is already sorted by the same ordering the search uses. The BinarySearch overloads return
 * the index of a matching item, or, when there is none, the bitwise complement of the insertion
 * point; callers turn that back into an index with ~.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SyvaTro.AppCore.Extensions.Collections
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// insert IComparable item at correct position using binarysearch
        /// </summary>
        /// <returns>final index of item or -1 for error</returns>
        public static int AddSorted<T>(this ObservableCollection<T> list, T item) where T : IComparable
        {
            if (list.Count == 0) {
                list.Add(item);
                return 0;
            }

            // An item greater than or equal to the last one is appended without a search, so equal
            // items keep their insertion order at the end; for example, 5 added to [1,3,5] lands
            // at index 3.
            if (list[list.Count - 1].CompareTo(item) <= 0) {
                list.Add(item);
                return list.Count - 1;
            }

            // An item less than or equal to the first item goes to the front.
            if (list[0].CompareTo(item) >= 0) {
                list.Insert(0, item);
                return 0;
            }

            // A hit gives the index of some equal item, and the new item is inserted before it. A
            // miss gives ~insertionPoint: 4 in [1,3,5] returns ~2 = -3, and ~(-3) = 2.
            var index = list.BinarySearch(item);
            if (index < 0) {
                index = ~index;
            }

            list.Insert(index, item);
            return index;
        }
        
        /// <summary>
        /// Update the item IComparable item at correct position using binarysearch
        /// </summary>
        /// <param name="list">IComparable collection</param>
        /// <param name="oldItem">the item to replace</param>
        /// <param name="updatedItem">the new item</param>
        public static void Update<T>(this ObservableCollection<T> list, T oldItem, T updatedItem)
        {
            // IndexOf matches by Equals, not by the comparer; if oldItem is absent, the list is
            // left unchanged.
            var originalIndex = list.IndexOf(oldItem);
            var insertIndex = 0;
            if (originalIndex > -1) {
                // The search runs while oldItem still occupies its slot, so the insertion point
                // counts that slot.
                insertIndex = list.BinarySearch(updatedItem);
                list[originalIndex] = updatedItem;
                
                if (insertIndex < 0) {
                    insertIndex = ~insertIndex;
                }
                // Moving an item forward first removes it, which shifts later items left by one.
                // Example: [1,3,5,7] with 3 at index 1 replaced by 6 gives ~3, so 3, then 2;
                // Move(1,2) yields [1,5,6,7].
                if (insertIndex > originalIndex)
                {
                    insertIndex--;
                }
                list.Move(originalIndex, insertIndex);
            }
        }
        
        public static int BinarySearch<T>(this ObservableCollection<T> items, T value)
        {
            return BinarySearch(items, 0, items.Count, value, Comparer<T>.Default);
        }
    
        public static int BinarySearch<T>(this ObservableCollection<T> items, T value, IComparer<T> comparer)
        {
            return BinarySearch(items, 0, items.Count, value, comparer);
        }

        /// <summary>
        /// Searches the range startIndex to startIndex+length-1, halving it on each comparison.
        /// </summary>
        public static int BinarySearch<T>(ObservableCollection<T> items, int startIndex, int length, T value, IComparer<T> comparer)
        {
            var low = startIndex;
            var high = startIndex + length - 1;

            while (low <= high)
            {
                // Adding half the span to low avoids the int overflow that low+high could cause.
                int middle = low + ((high - low) >> 1);
                int comparison = comparer.Compare(items[middle], value);
                if (comparison == 0)
                {
                    return middle;
                }
                if (comparison < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }

            // low now points at the first element greater than value, and ~low is negative for any
            // non-negative low.
            return ~low;
        }

        public static int BinarySearch<T, TKey>(this ObservableCollection<T> items, T value, Func<T, TKey> keySelector)
        {
            return BinarySearch(items, 0, items.Count, value, keySelector, Comparer<TKey>.Default);
        }

        /// <summary>
        /// Same search, but both the stored items and value are reduced to keys with keySelector
        /// before comparing.
        /// </summary>
        public static int BinarySearch<T, TKey>(ObservableCollection<T> items, int startIndex, int length, T value, Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            var low = startIndex;
            var high = startIndex + length - 1;

            while (low <= high)
            {
                var middle = low + ((high - low) >> 1);
                var comparison = comparer.Compare(keySelector(items[middle]), keySelector(value));
                if (comparison == 0)
                {
                    return middle;
                }

                if (comparison < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }

            return ~low;
        }
    }
}
