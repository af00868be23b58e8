/*
 * Holds items in an immutable list that each Add, Remove or Clear replaces with a new list before
 * raising CollectionChanged, so a reader holding an earlier Items value keeps an unchanged
 * snapshot. Handlers run synchronously on the writing thread, after Items already holds the new
 * list.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Specialized;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    /// <summary>
    /// Collection with notification that allows usage of snapshot. No synchronization needed since snapshot
    /// is immutable. Optimal for single Writer and multiple readers scenario.
    /// </summary>
    public class ImmutableNotifyCollection<T>
    {
        public EventHandler<ImmutableNotifyCollectionChangedArgs<T>> CollectionChanged;
        public ImmutableList<T> Items { get; private set; }

        public ImmutableNotifyCollection()
        {
            Items = ImmutableList<T>.Empty;
        }

        public void Add(T newItem)
        {
            Items = Items.Add(newItem);
            var args = new ImmutableNotifyCollectionChangedArgs<T>
            {
                ChangedAction = NotifyCollectionChangedAction.Add,
                ChangedItem = newItem
            };
            this.CollectionChanged?.Invoke(this, args);
        }

        public void Remove(T removedItem)
        {
            // ImmutableList.Remove drops only the first equal item and returns the list unchanged
            // when none matches; the Remove notification is raised in both cases.
            Items = Items.Remove(removedItem);

            var args = new ImmutableNotifyCollectionChangedArgs<T>
                {ChangedAction = NotifyCollectionChangedAction.Remove, ChangedItem = removedItem};
            this.CollectionChanged?.Invoke(this, args);
        }

        public void Clear()
        {
            Items = Items.Clear();
            // A Reset carries no ChangedItem, so it stays at its default.
            var args = new ImmutableNotifyCollectionChangedArgs<T>
            {
                ChangedAction = NotifyCollectionChangedAction.Reset
            };
            this.CollectionChanged?.Invoke(this, args);
        }
    }

    public class ImmutableNotifyCollectionChangedArgs<T>
    {
        /// <summary>
        /// Defaults to Reset, the action that Clear raises.
        /// </summary>
        public NotifyCollectionChangedAction ChangedAction { get; set; } = NotifyCollectionChangedAction.Reset;
        public T ChangedItem { get; set; }
    }
}
