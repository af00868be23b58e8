/*
 * Groups strokes into AverageLeaf nodes while also keeping a flat list of every stroke added. Add
 * looks for a leaf that the inherited Grouping test matches to the new stroke, or creates one
 * through the base Add. It then bumps the leaf's shot count, makes the stroke the leaf's reference
 * item and feeds its measurements into the leaf's running statistics. Remove undoes each of these
 * steps and drops the leaf once its count reaches zero. FindById goes through the flat list to
 * reach a stroke's group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    public class AverageCollection : OrderedCollection<AverageLeaf>
    {
        /// <summary>
        /// Every stroke added, since a leaf keeps only one reference stroke; used for id lookups
        /// and to choose a new reference after a removal.
        /// </summary>
        private readonly List<StrokeWrapper> _listOfStrokes;

        public AverageCollection() : base()
        {
            _listOfStrokes = new List<StrokeWrapper>();
        }

        public override INode<StrokeWrapper> Add(StrokeWrapper item, Action<INode<StrokeWrapper>> beforeAdd = null)
        {
            _listOfStrokes.Add(item);
            // A stroke joins the first existing leaf whose group matches it, so one leaf
            // aggregates many strokes.
            var found = this.FirstOrDefault(x => Grouping(x, item));

            if (found != null)
            {
                found.ShotCount++;
            }
            else
            {
                // The base Add builds the node; the cast assumes it is an AverageLeaf.
                found = base.Add(item, beforeAdd) as AverageLeaf;
                found.ShotCount = 1;
            }
            // The most recently added stroke becomes the leaf's reference item.
            found.ReferenceItem = item;

            // Raw measurements feed the mean and Welford deviation; ProBall measurements feed the
            // normalized pair.
            found.AverageMeasurement.AddMeasurement(item.Measurement);
            found.ConsistencyMeasurement.AddMeasurement(item.Measurement);

            found.NormalizedAverageMeasurement.AddMeasurement(item.ProBallMeasurement);
            found.NormalizedConsistencyMeasurement.AddMeasurement(item.ProBallMeasurement);
            
            return found;
        }

        public override INode<StrokeWrapper> FindById(Guid id)
        {
            var itemById = _listOfStrokes.FirstOrDefault(x => x.Id == id);
            if (itemById == null)
            {
                return null;
            }
            return this.FirstOrDefault(x => Grouping(x, itemById));
        }

        public StrokeWrapper FindItemById(Guid id)
        {
            var itemById = _listOfStrokes.FirstOrDefault(x => x.Id == id);
            return itemById;
        }

        public override bool Remove(StrokeWrapper item)
        {
            if (item == null)
            {
                return false;
            }
            // The stroke is located by id, but its group is matched with the passed item itself;
            // both lookups must succeed.
            var foundItem = _listOfStrokes.FirstOrDefault(x => x.Id == item.Id);
            var group = this.FirstOrDefault(x => Grouping(x, item));

            if (group == null || foundItem == null)
            {
                return false;
            }
            _listOfStrokes.Remove(foundItem);
            group.AverageMeasurement.RemoveMeasurement(item.Measurement);
            group.ConsistencyMeasurement.RemoveMeasurement(item.Measurement);

            group.NormalizedAverageMeasurement.RemoveMeasurement(item.ProBallMeasurement);
            group.NormalizedConsistencyMeasurement.RemoveMeasurement(item.ProBallMeasurement);
            group.ShotCount -= 1;
            // Returns true only in this branch, where the leaf itself is removed from the
            // collection.
            if (group.ShotCount == 0)
            {
                this.Remove(group);
                return true;
            }
            // When the reference stroke leaves, the remaining stroke in the group with the latest
            // Measurement.Time takes its place.
            if (item.Id == group.ReferenceItem.Id)
            {
                var list = _listOfStrokes
                    .Where(x => Grouping(group, x))
                    .ToList()
                    .OrderByDescending(x => x.Measurement.Time)
                    .ToList();
                group.ReferenceItem = list.First();
            }

            return false;
        }

        public override string ToString()
        {
            // Lists stroke ids numbered from 1 in insertion order.
            var count = 0;
            var stringBuilder = new StringBuilder();
            stringBuilder.Append($"[AverageCollection] List Of Strokes:\n");
            foreach (var stroke in _listOfStrokes)
            {
                count++;
                stringBuilder.AppendFormat("[{0}] {1}:\n", count, stroke.Id);
            }
            return stringBuilder.ToString();
        }
    }
}
