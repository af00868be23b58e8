using System;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    /// <summary>
    /// A node of an ordered tree of items: a group that holds child nodes, or a leaf that holds
    /// one item. ReferenceItem is the item the node is sorted and grouped by.
    /// </summary>
    public interface INode<TItem>
    {
        TItem ReferenceItem { get; set; }

        INode<TItem> Parent { get; set; }

        bool IsLastNode { get; }

        int GetItemIndex(TItem item);

        int GetCount();

        INode<TItem> Add(TItem item, Action<INode<TItem>> beforeAdd = null);

        bool Remove(TItem item);

        List<INode<TItem>> GetAllLeafs();

        string DebugString(int level = 0);

        INode<TItem> GetRefItemBySorting(IComparer<INode<TItem>> sortBy);
    }
}
