/*
 * Groups strokes into one ellipse leaf per group, using the Grouping rule inherited from
 * OrderedCollection<TNode>, which matches strokes with equal club ids and treats a missing club as
 * an empty id. A flat list keeps every stroke added, so lookups by id and the choice of a new
 * reference after a removal can reach strokes that the leaves only count. Add and Remove keep each
 * leaf's shot count, reference stroke and four helpers in step with that list, and a leaf is
 * dropped once its count reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Skia.DispersionEllipses;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    /// <summary>
    /// A custom orderered colleciton of leaves that implements ordering by referenced id+created at and grouping by clubs ids
    /// </summary>
    public class DispersionEllipsesCollection : OrderedCollection<EllipseLeaf>
    {
        /// <summary>
        /// Every stroke currently held, across all groups, in the order added.
        /// </summary>
        private readonly List<StrokeWrapper> _listOfStrokes;

        public DispersionEllipsesCollection()
        {
            _listOfStrokes = new List<StrokeWrapper>();
        }

        public override INode<StrokeWrapper> Add(StrokeWrapper item, Action<INode<StrokeWrapper>> beforeAdd = null)
        {
            _listOfStrokes.Add(item);

            // An existing leaf whose reference shares the new stroke's club absorbs it; otherwise
            // the base Add builds a new leaf for it.
            var eLeaf = this.FirstOrDefault(x => Grouping(x, item));

            if (eLeaf != null)
            {
                eLeaf.ShotCount++;
            }
            else
            {
                eLeaf = base.Add(item, beforeAdd) as EllipseLeaf;
                eLeaf.ShotCount = 1;
            }

            // The stroke just added always becomes the leaf's reference, whether or not it created
            // the leaf.
            eLeaf.ReferenceItem = item;

            eLeaf.DispersionEllipseHelper.Add(item, false);
            eLeaf.DispersionEllipseCarryHelper.Add(item, false);
            eLeaf.DispersionEllipseHelperNormalized.Add(item, false);
            eLeaf.DispersionEllipseHelperCarryNormalized.Add(item, false);

            return eLeaf;
        }

        public override INode<StrokeWrapper> FindById(Guid id)
        {
            var selectedItem = _listOfStrokes.FirstOrDefault(x => x.Id == id);

            if (selectedItem == null)
            {
                return null;
            }

            // Returns the leaf of the stroke's group, not a node for the stroke itself;
            // FindItemById returns the stroke.
            var eLeaf = this.FirstOrDefault(x => Grouping(x, selectedItem));

            return eLeaf;
        }

        public StrokeWrapper FindItemById(Guid id)
        {
            var selectedItem = _listOfStrokes.FirstOrDefault(x => x.Id == id);
            return selectedItem;
        }

        public override bool Remove(StrokeWrapper item)
        {
            if (item == null)
            {
                return false;
            }

            var itemToRemove = _listOfStrokes.FirstOrDefault(x => x.Id == item.Id);

            // The leaf is matched through its reference stroke's club, so any stroke of the group
            // finds it.
            var eLeaf = this.FirstOrDefault(x => Grouping(x, item));

            if (eLeaf == null || itemToRemove == null)
            {
                return false;
            }

            _listOfStrokes.Remove(itemToRemove);

            eLeaf.ShotCount -= 1;

            // When a group's last stroke goes, the whole leaf is removed through the Collection<T>
            // overload taking a leaf, and true reports that a node disappeared.
            if (eLeaf.ShotCount == 0)
            {
                Remove(eLeaf);

                return true;
            }

            eLeaf.DispersionEllipseHelper.Remove(item.Id, false);
            eLeaf.DispersionEllipseCarryHelper.Remove(item.Id, false);
            eLeaf.DispersionEllipseHelperNormalized.Remove(item.Id, false);
            eLeaf.DispersionEllipseHelperCarryNormalized.Remove(item.Id, false);

            // If the removed stroke was the reference, the newest remaining stroke of the group by
            // Measurement.Time replaces it: with strokes at times 3 and 7 left, the one at 7 is
            // chosen.
            if (item.Id == eLeaf.ReferenceItem.Id)
            {
                var remainingConsistentItems = _listOfStrokes
                    .Where(x => Grouping(eLeaf, x))
                    .OrderByDescending(x => x.Measurement.Time)
                    .ToList();

                eLeaf.ReferenceItem = remainingConsistentItems.First();
            }

            // False here means the leaf still holds strokes.
            return false;
        }

        public override string ToString()
        {
            var res = $"[ellipsesCollection] List Of Strokes:\n";

            var count = 0;
            foreach (var s in _listOfStrokes)
            {
                count++;
                res += $"[{count}] {s.Id}\n";
            }

            return res;
        }
    }

    /// <summary>
    /// A custom leaf that supports the ellipses collection
    /// </summary>
    public class EllipseLeaf : BaseLeaf<StrokeWrapper>
    {
        /// <summary>
        /// The four helpers cover every combination of the two constructor flags and receive the
        /// same strokes from the collection.
        /// </summary>
        public DispersionEllipseHelper DispersionEllipseHelper { get; } = new DispersionEllipseHelper(false, false);

        public DispersionEllipseHelper DispersionEllipseCarryHelper { get; } = new DispersionEllipseHelper(false, true);

        public DispersionEllipseHelper DispersionEllipseHelperNormalized { get; } = new DispersionEllipseHelper(true, false);

        public DispersionEllipseHelper DispersionEllipseHelperCarryNormalized { get; } = new DispersionEllipseHelper(true, true);

        /// <summary>
        /// Number of strokes in this leaf's group, maintained by DispersionEllipsesCollection.
        /// </summary>
        public int ShotCount { get; set; }

        public override string DebugString(int level = 0)
        {
            return $"[Pos:{GetPos()}] Id: {ReferenceItem.Id}, Created At: {ReferenceItem.Measurement.Time}, ShotCount: {ShotCount} \n";
        }
    }
}
