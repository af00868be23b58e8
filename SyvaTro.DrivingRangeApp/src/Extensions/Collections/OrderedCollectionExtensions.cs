using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    /// <summary>
    /// A Mvvmcross extension of <see cref="OrderedCollection{T}"/>
    /// </summary>
    /// <typeparam name="TNode"></typeparam>
    public abstract class OrderedCollectionAsViewModel<TNode> : OrderedCollection<TNode>, INotifyPropertyChanged
        where TNode : class, INode<StrokeWrapper>, new()
    {
        private readonly bool _shouldAlwaysRaiseInpcOnUserInterfaceThread;

        protected OrderedCollectionAsViewModel()
        {
            // With no MvvmCross settings registered, notices default to the UI thread.
            var setting = MvxSingleton<IMvxSingletonCache>.Instance?.Settings;

            _shouldAlwaysRaiseInpcOnUserInterfaceThread = setting?.AlwaysRaiseInpcOnUserInterfaceThread ?? true;
        }

        protected IMvxMainThreadAsyncDispatcher Dispatcher
        {
            // Resolved on every access, so the IoC container must be set up before any property
            // change is raised.
            get { return Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>(); }
        }

        protected void InvokeOnMainThread(System.Action action)
        {
            Dispatcher?.ExecuteOnMainThreadAsync(action);
        }

        #region INotifyPropertyChanged mvx

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<System.Func<T>> property)
        {
            var name = this.GetPropertyNameFromExpression(property);
            RaisePropertyChanged(name);
        }

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            var changedArgs = new PropertyChangedEventArgs(whichProperty);
            RaisePropertyChanged(changedArgs);
        }

        public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (_shouldAlwaysRaiseInpcOnUserInterfaceThread)
            {
                // Checked before dispatching so no main-thread work is queued when nobody listens;
                // the handler is read again on the main thread since it may change meanwhile.
                if (PropertyChanged == null)
                {
                    return;
                }
                // Dispatch is asynchronous: the notice arrives after this method returns, never
                // inside the caller's flow.
                this.InvokeOnMainThread(() => { PropertyChanged?.Invoke(this, changedArgs); });
            }
            else
            {
                // consider yourself warned ;-)
                PropertyChanged?.Invoke(this, changedArgs);
            }
        }

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values raise no notice and return false.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            this.RaisePropertyChanged(propertyName);

            return true;
        }

        #endregion INotifyPropertyChanged mvx
    }

    /// <summary>
    /// An abstract Represents a collection/ list of nodes.
    /// A <see cref="TNode"/> represents either a list of leafs or a list of
    /// <see cref="TNode"/>, that in them represent a list of leafs.
    /// </summary>
    /// <typeparam name="TNode">The type of the t node.</typeparam>
    public abstract class OrderedCollection<TNode> : OrderedCollection<TNode, StrokeWrapper>
        where TNode : class, INode<StrokeWrapper>, new()
    {
        public override string ToString()
        {
            if (ReferenceItem != null)
            {
                // ReferenceItem comes from the sibling model types; Measurement.Id and Stroke.Club
                // are read through it.
                return $"{GetType().Name} (RefItem Id:  {ReferenceItem.Measurement.Id}, Created At: {ReferenceItem.Time}, Club: {ReferenceItem.Stroke.Club})";
            }

            return base.ToString();
        }

        private static int CompareReferenceItem(INode<StrokeWrapper> refX, INode<StrokeWrapper> refY)
        {
            return CompareReferenceItem(refX.ReferenceItem, refY.ReferenceItem);
        }

        private static int CompareReferenceItem(TNode refX, TNode refY)
        {
            return CompareReferenceItem(refX.ReferenceItem, refY.ReferenceItem);
        }

        private static int CompareReferenceItem(StrokeWrapper refX, StrokeWrapper refY)
        {
            // Arguments are swapped so later times sort first, giving newest-first order.
            return refY.Time.CompareTo(refX.Time);
        }

        /// <summary>
        /// Gets or sets the comparison object used to sort the list
        /// </summary>
        /// <value>The sort by.</value>
        public override System.Collections.Generic.IComparer<TNode> SortBy { get; set; } =
            System.Collections.Generic.Comparer<TNode>.Create(OrderedCollection<TNode>.CompareReferenceItem);

        /// <summary>
        /// Gets the grouping rule.
        /// </summary>
        /// <value>The grouping.</value>
        public override System.Func<INode<StrokeWrapper>, StrokeWrapper, bool> Grouping { get; protected set; } =
            (node, stroke) =>
            {
                // Empty string stands for a missing club on either side, so two club-less strokes
                // group together.
                var nodeClubId = string.Empty;
                var strokeClubId = string.Empty;

                // Check Club Id
                if (node.ReferenceItem.Club != null)
                {
                    nodeClubId = node.ReferenceItem.Club.Id;
                }

                if (stroke.Club != null)
                {
                    strokeClubId = stroke.Club.Id;
                }

                return nodeClubId == strokeClubId;
            };

        /// <summary>
        /// Gets or sets the comparison object used to sort the list
        /// </summary>
        /// <value>The sort by.</value>
        public override System.Collections.Generic.IComparer<INode<StrokeWrapper>> SortByTmp { get; set; } =
            System.Collections.Generic.Comparer<INode<StrokeWrapper>>.Create(OrderedCollection<TNode>.CompareReferenceItem);
    }

    /// <summary>
    /// An abstract Represents a collection/ list of nodes.
    /// A <see cref="TNode"/> represents either a list of leafs or a list of
    /// <see cref="TNode"/>, that in them represent a list of leafs.
    /// </summary>
    /// <typeparam name="TNode">The type of the t node.</typeparam>
    public abstract class OrderedCollection<TNode, TItem> : SyvaTro.AppCore.Extensions.Collections.TMObservableCollection<TNode>, INode<TItem>
        where TNode : class, INode<TItem>, new()
        where TItem : IBaseItem
    {
        private bool _suppressNotification;

        /// <summary>
        /// Passes a null IoC provider to the base collection, so the base does not get one at
        /// construction.
        /// </summary>
        protected OrderedCollection() : base(null)
        {
        }

        #region Properties

        private int BinaryInsert(TNode item)
        {
            // Without a comparer every node goes to the front, so the newest add is always first.
            var index = SortBy != null ? this.BinarySearch(item, SortBy) : 0;

            if (index < 0)
            {
                // Negative search result is converted to the insertion point; a positive match
                // inserts before the equal element.
                index = ~index;
            }

            Insert(index, item);

            return index;
        }

        #endregion

        #region INode implementation

        #region Properties

        /// <summary>
        /// Gets or sets the reference measurement. This is the measurement that will be compared against when
        /// the list is sorted and also used for grouping.
        /// </summary>
        /// <value>The reference measurement.</value>
        public TItem ReferenceItem { get; set; }

        /// <summary>
        /// Gets or sets the parent node.
        /// </summary>
        /// <value>The parent node or null if the node has no parent.</value>
        public INode<TItem> Parent { get; set; }

        /// <summary>
        /// The current level of the node expressed as zero or positiove integer
        /// where 0 means that the node is a top node and anything higher means that its
        /// depth where the level represents in the nested node tree
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// A collection is always a group node, never a leaf, so Add and Remove here always take
        /// the grouping path.
        /// </summary>
        public bool IsLastNode
        {
            get
            {
                // This type is only used for nested groups
                return false;
            }
        }

        public bool IsFirst
        {
            get { return GetPos() == 0; }
        }

        public bool IsLast
        {
            get
            {
                // Throws when Parent is null; only valid on an attached node.
                return GetPos() == Parent.GetCount() - 1;
            }
        }

        /// <summary>
        /// Gets or sets the position of this node in the underlying list.
        /// </summary>
        /// <value>The position.</value>
        public int Position { get; set; }

        /// <summary>
        /// Gets or sets the comparison object used to sort the list during loading of measurements, it has to compare TItem types so the method <see cref="UniqueFind"/> <br/>
        /// can be used for unique search and comparation
        /// </summary>
        public virtual IComparer<INode<TItem>> SortByTmp { get; set; }

        /// <summary>
        /// Gets or sets the comparison object used to sort the list
        /// </summary>
        /// <value>The sort by.</value>
        public virtual IComparer<TNode> SortBy { get; set; }

        /// <summary>
        /// Gets the grouping rule.
        /// </summary>
        /// <value>The grouping.</value>
        public virtual Func<INode<TItem>, TItem, bool> Grouping { get; protected set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Uses the default Grouping rule; the overload below allows a different rule per call.
        /// </summary>
        public virtual INode<TItem> Add(TItem item, Action<INode<TItem>> beforeAdd = null)
        {
            return Add(item, Grouping, beforeAdd);
        }

        public virtual INode<TItem> Add(TItem item, Func<INode<TItem>, TItem, bool> groupBy, Action<INode<TItem>> beforeAdd)
        {
            if (item == null)
            {
                return null;
            }

            // A probe node is built for every add; it becomes the group only when no matching
            // group exists.
            var newNode = new TNode() { ReferenceItem = item };
            newNode.Parent = this;

            // If we are adding the last item of the collection (not to be confused with count index 0 - lol)
            if (newNode.IsLastNode) // Leaf
            {
                // Call the method before we add the item to the collection
                beforeAdd?.Invoke(newNode);

                // insert based on comparison
                BinaryInsert(newNode);

                // Return the new leaf
                return newNode;
            }

            // Linear scan of groups; the first one that matches wins.
            var child = this.FirstOrDefault(t => groupBy(t, item));

            // If there already is a child node in this collection matching the grouping then we are done and we can just use that one.
            // Otherwise we have to create it:
            if (child == null)
            {
                BinaryInsert(newNode);
                child = newNode;
            }
            // Else if the child already exists then check if the node we where about to insert has a greater sort value.
            // If it has then we need to update its reference to this object and move it
            else if (SortBy.Compare(child, newNode) == 1)
            {
                // This new node's sorting value is greater then its own so we need to update the reference and move it
                // First calculate the indexes in the list for both the object being added and the child
                var newIndex = this.BinarySearch(newNode, SortBy);
                var oldIndex = this.BinarySearch(child, SortBy);

                // Set new child reference to the child being added and recalculate its possition
                child.ReferenceItem = newNode.ReferenceItem;
                MoveWithBinarySearchIndex(oldIndex, newIndex);
            }

            // Once its found we tell it to add the measurement
            return child.Add(item, beforeAdd);
        }

        public bool AddRange(INode<TItem> node)
        {
            // Only nodes that enumerate TNode children are merged; anything else is ignored.
            var elements = node as IEnumerable<TNode>;

            if (elements != null)
            {
                foreach (var element in elements.ToList())
                {
                    element.Parent = this;
                    BinaryInsert(element);
                }

                // Throws when the merged node was empty and this collection has no items. The
                // reference becomes whatever is first after the merge.
                ReferenceItem = this[0].ReferenceItem;
            }

            // Always returns false, even after a merge.
            return false;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }

        public bool AddRange(IEnumerable<TItem> items, Action<INode<TItem>> beforeAdd = null)
        {
            // Return if its empty
            if (!items.Any())
            {
                return false;
            }

            // Per-item change notices are held back while adding; one Add notice with all nodes is
            // raised at the end. An exception in the loop leaves notices suppressed.
            _suppressNotification = true;
            var existing = new HashSet<TNode>(this);
            var collection = new List<INode<TItem>>();
            foreach (var item in items)
            {
                Add(item, beforeAdd);
                // The list holds each node new to this collection once, in the order of the items
                // that brought it; null items and items joining an existing group add none.
                collection.AddRange(this.Where(n => existing.Add(n)));
            }

            _suppressNotification = false;

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection));

            return true;
        }

        public virtual bool Remove(TItem item)
        {
            if (item == null)
            {
                return false;
            }

            var probeNode = new TNode() { ReferenceItem = item };

            // If we are adding the last item of the collection (not to be confused with count index 0 - lol)
            if (probeNode.IsLastNode) // Leaf
            {
                var index = GetItemIndex(item);

                if (index > -1)
                {
                    // Returns true when the collection is now empty so the parent can drop it.
                    RemoveAt(index);

                    return !this.Any();
                }

                return false;
            }
            
            // Find the node
            var child = this.FirstOrDefault(t => Grouping(t, item));

            // If its found we let go of the measurement and tell the parent that we are done
            if (child != null)
            {
                // Counts groups that match before removal; the reference is repaired only when
                // this was the only matching group.
                var referenceCount = this.Count(x => Grouping(x, item));

                // Index is taken before the child's removal so the later move starts from where
                // the child was.
                var index = IndexOf(child);

                var referenceItemId = child.ReferenceItem.Id;

                var remove = child.Remove(item);
                if(remove)
                {
                    // An emptied child is removed from this collection.
                    RemoveAt(index);
                }

                var notReferenceReplaced = referenceCount < 2;

                var removedItemWasReferenced = referenceItemId == item.Id;

                // if we where the reference in the collection we had to update it so that it matches the first node newly replaced node in this collection
                if (removedItemWasReferenced && notReferenceReplaced && child.GetCount() > 0)
                {
                    var first = child.GetRefItemBySorting(SortByTmp);
                    child.ReferenceItem = first.ReferenceItem;

                    // The child is re-placed after its reference changed, so the search result may
                    // be an exact or complement index.
                    var newIndex = this.BinarySearch(child, SortBy);

                    MoveWithBinarySearchIndex(index, newIndex);
                }

                return !this.Any();
            }

            return false;
        }

        public virtual INode<TItem> GetRefItemBySorting(IComparer<INode<TItem>> sortBy)
        {
            // Returns the first child by the given comparer; throws on an empty node.
            return this.OrderBy(a => a, sortBy).First();
        }

        /// <summary>
        /// Reorders the nodes already in the list by the comparer, moving each into place so
        /// listeners see moves rather than a reset. The sort is stable.
        /// </summary>
        protected void SortInPlace(IComparer<TNode> comparer)
        {
            var sorted = this.OrderBy(node => node, comparer).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                var oldIndex = IndexOf(sorted[i]);
                if (oldIndex != i)
                {
                    Move(oldIndex, i);
                }
            }
        }

        /// <summary>
        /// When using <see cref="BinarySearch"/> before <see cref="MoveItem"/> is called, use this method instead
        /// </summary>
        /// <param name="oldIndex">The old position of the item.</param>
        /// <param name="newIndex">The new position of the item. Use result of instance method BinarySearch instead</param>
        private void MoveWithBinarySearchIndex(int oldIndex, int newIndex)
        {
            if (oldIndex < 0)
            {
                // Negative old index means the node was not found; moving it is refused with an
                // exception.
                throw new InvalidOperationException($"Trying to move an old index ({oldIndex}) that was negative (which means not found) is not allowed.");
            }

            if (newIndex < 0)
            {
                newIndex = ~newIndex;
            }

            if (newIndex > oldIndex)
            {
                // Insertion point counts the moved item still in place, so a move to a later slot
                // lands one lower; e.g. from 1 to insertion point 4 moves to 3.
                newIndex--;
            }

            if (oldIndex != newIndex)
            {
                Move(oldIndex, newIndex);
            }
        }

        public string DebugString(int level = 0)
        {
            var result = "";

            level++;

            foreach (var child in this)
            {
                // Each child line is indented by one tab per nesting level.
                result += "".PadLeft(level, '\t') + child.DebugString(level);
            }

            return ToString() + "\n" + result + "\n";
        }

        /// <summary>
        /// Finds the position of the given item in the list.
        /// </summary>
        /// <param name="item">The item to find the position for.</param>
        /// <returns>The current position of the item</returns>
        public int GetItemIndex(TItem item)
        {
            // Matches on item Id, not reference equality.
            var found = this.FirstOrDefault(n => UniqueFind(n, item));

            // Return -1 if not found
            if (found == null)
            {
                return -1;
            }

            return IndexOf(found);
        }

        /// <summary>
        /// Gets the measurement position in the list
        /// </summary>
        /// <returns></returns>
        public int GetPos()
        {
            // A detached node has no position and returns -1.
            if (Parent != null)
            {
                return Parent.GetItemIndex(ReferenceItem);
            }

            return -1;
        }

        /// <summary>
        /// Gets the count of the underlaying number of leaves contained in this node. This will include all the subnodes.
        /// </summary>
        /// <returns>The number of leaves in all subsequent nodes to this node.</returns>
        public int GetCount()
        {
            // Returns only direct children, not leaves of subnodes.
            return Count;
        }

        /// <summary>
        /// Gets all the leafs from the underlaying node tree
        /// </summary>
        /// <returns>List of type <see cref="INode{TItem}"/></returns>
        public List<INode<TItem>> GetAllLeafs()
        {
            var result = new List<INode<TItem>>();
            foreach (var child in this)
            {
                // Leaf children are expected to return themselves, so this flattens the whole
                // tree.
                result.AddRange(child.GetAllLeafs());
            }

            return result;
        }

        public virtual INode<TItem> FindById(Guid id)
        {
            var allLeafs = GetAllLeafs();

            var leaf = allLeafs.FirstOrDefault(x => x.ReferenceItem.Id == id);

            return leaf;
        }
        #endregion

        #endregion INode implementation

        #region Delegates

        /// <summary>
        /// Defines a method used to determine if two measurements are identical in a unique way.
        /// </summary>
        public Func<INode<TItem>, TItem, bool> UniqueFind { get; } = (node, item) => node.ReferenceItem.Id == item.Id;

        #endregion Delegates
    }

    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public IComparer<T> Comparer { get; set; }

        public bool Descending { get; set; }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            // Reordering happens only after an add or other change, never after a remove or reset.
            if (Comparer == null ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            var query = this.Select((item, index) => (Item: item, Index: index));

            query = Descending ?
                query.OrderByDescending(tuple => tuple.Item, Comparer) :
                query.OrderBy(tuple => tuple.Item, Comparer);

            // Only the first out-of-place item is moved; the move raises another change notice,
            // which re-enters this method until the order settles.
            foreach (var tuple in query.Select((item, index) => (item.Index, index)).Where(o => o.Index != o.index))
            {
                Move(tuple.Index, tuple.index);
                break;
            }
        }
    }
}
