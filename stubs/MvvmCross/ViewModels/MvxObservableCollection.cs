// Stands in for MvvmCross (not served here): an observable collection that can also add a range
// of items with one notice.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace MvvmCross.ViewModels
{
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>
        /// One Add notice carries all the items, starting at the old count.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var added = items.ToList();
            if (added.Count == 0)
                return;

            var startIndex = Count;
            foreach (var item in added)
                Items.Add(item);

            RaiseCountAndItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
        }

        /// <summary>
        /// One Remove notice carries the removed items.
        /// </summary>
        public void RemoveRange(int start, int count)
        {
            CheckReentrancy();
            var removed = Items.Skip(start).Take(count).ToList();
            for (var i = 0; i < count; i++)
                Items.RemoveAt(start);

            RaiseCountAndItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed, start));
        }

        /// <summary>
        /// The removed items need not be side by side, so one Reset notice follows.
        /// </summary>
        public void RemoveItems(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in items.ToList())
                Items.Remove(item);

            RaiseReset();
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            CheckReentrancy();
            var replacement = items.ToList();
            Items.Clear();
            foreach (var item in replacement)
                Items.Add(item);

            RaiseReset();
        }

        private void RaiseReset()
        {
            RaiseCountAndItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void RaiseCountAndItems()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        }
    }
}
