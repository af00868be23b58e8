/*
 * Terminal node of an INode tree that wraps one stroke. Position queries go to Parent, which looks
 * up ReferenceItem's index. Container operations return fixed values, because a leaf has no
 * children.
 */
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    public abstract class BaseLeaf<TItem> : MvxNotifyPropertyChanged, INode<TItem> where TItem : StrokeWrapper
    {
        public virtual TItem ReferenceItem { get; set; }
        
        public INode<TItem> Parent { get; set; }

        public int Level { get; set; }
        
        public bool IsLastNode
        {
            get { return true; }
        }

        public bool IsFirst
        {
            get
            {
                return GetPos() == 0;
            }
        }

        public bool IsLast
        {
            get
            {
                // Unlike GetPos, this dereferences Parent directly, so Parent must be set.
                return GetPos() == Parent.GetCount() - 1;
            }
        }

        public int GetPos()
        {
            // Gives -1 when there is no parent.
            return Parent?.GetItemIndex( ReferenceItem ) ?? -1;
        }

        public IComparer<INode<TItem>> SortByTmp { get { return null; } set { } }

        /// <summary>
        /// A leaf holds no items, so lookups and counts answer -1.
        /// </summary>
        public int GetItemIndex(TItem item)
        {
            return -1;
        }

        public int GetCount()
        {
            return -1;
        }

        /// <summary>
        /// Add, AddRange, Remove and FindById do nothing and return fixed results: null or true.
        /// </summary>
        public INode<TItem> Add(TItem item, Action<INode<TItem>> beforeAdd = null)
        {
            return null;
        }

        public bool AddRange(INode<TItem> range)
        {
            return true;
        }

        public bool Remove(TItem item)
        {
            return true;
        }

        public INode<TItem> FindById(Guid id)
        {
            return null;
        }

        public List<INode<TItem>> GetAllLeafs()
        {
            // A leaf returns itself, so collecting leaves from a tree gathers it.
            return new List<INode<TItem>>() { this };
        }

        public virtual string DebugString(int level = 0)
        {
            // Stroke may be null, but ReferenceItem and its Measurement must be set.
            return $"[Pos:{GetPos()}] Id: {ReferenceItem.Id}, Created At: {ReferenceItem.Measurement.Time}, Club: {ReferenceItem.Stroke?.Club} \n";
        }

        public override string ToString()
        {
            return $"{GetType().Name} (Id:  {ReferenceItem.Id}, Created At: {ReferenceItem.Measurement.Time}, Club: {ReferenceItem.Stroke?.Club})";
        }

        /// <summary>
        /// There is nothing to sort, so the leaf is its own reference.
        /// </summary>
        public INode<TItem> GetRefItemBySorting(IComparer<INode<TItem>> sortBy)
        {
            return this;
        }
    }
}
