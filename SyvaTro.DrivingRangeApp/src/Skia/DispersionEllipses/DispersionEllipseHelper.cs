/*
 * Holds a set of ball positions keyed by stroke id and recomputes a dispersion ellipse over them
 * after every change. The constructor flags choose which position of a stroke is used: carry or
 * total, and ProBall (normalized) or site coordinates. Add, Remove and Reset change the set under
 * a lock and then recompute. Unless the call is silent, OnUpdateEllipseDone is raised afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Numerics;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Skia.DispersionEllipses
{
    public class DispersionEllipseHelper
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Stays null until the first Reset or Add. While it is null, UpdateEllipse returns early
        /// and DispersionEllipse remains null.
        /// </summary>
        private ConcurrentDictionary<Guid, Vector3> _points;

        public bool IsNormalized { get; }
        public bool IsCarry { get; }
        public EventHandler<Guid?> OnUpdateEllipseDone { get; set; }

        public QuavitoDispersionEllipse DispersionEllipse { get; private set; }

        public DispersionEllipseHelper(bool isNormalized = false, bool isCarry = false)
        {
            IsNormalized = isNormalized;
            IsCarry = isCarry;
        }

        /// <summary>
        /// Unlike Add and Remove, Reset is silent by default. It also produces an ellipse for the
        /// empty set.
        /// </summary>
        public void Reset(bool silent = true)
        {
            lock (_lock)
                _points = new ConcurrentDictionary<Guid, Vector3>();

            UpdateEllipse(silent);
        }

        public void Add(StrokeWrapper stroke, bool silent = false)
        {
            if (IsCarry)
            {
                if (!stroke.SiteCarryBallPosition.HasValue)
                {
                    return;
                }
            }

            if (!IsCarry)
            {
                if (!stroke.SiteTotalBallPosition.HasValue)
                {
                    return;
                }
            }

            // In normalized mode the site-position check above still applies. A stroke therefore
            // needs its site position, its ProBall position and a club id, even though only the
            // ProBall position is stored.
            if (IsNormalized)
            {
                if (!IsCarry)
                {
                    if (!stroke.ProBallTotalBallPosition.HasValue || stroke.Club?.Id == null)
                    {
                        return;
                    }
                }

                if (IsCarry)
                {
                    if (!stroke.ProBallCarryBallPosition.HasValue || stroke.Club?.Id == null)
                    {
                        return;
                    }
                }
            }

            var position = IsNormalized
                ? IsCarry
                    ? stroke.ProBallCarryBallPosition.Value
                    : stroke.ProBallTotalBallPosition.Value
                : IsCarry
                    ? stroke.SiteCarryBallPosition.Value
                    : stroke.SiteTotalBallPosition.Value;

            Add(new Vector3(position.X, position.Y, position.Z), stroke.Id, silent);
        }

        private void Add(Vector3 point, Guid strokeId, bool silent = false)
        {
            lock (_lock)
            {
                if (_points == null)
                    _points = new ConcurrentDictionary<Guid, Vector3>();

                // TryAdd keeps the first point stored for a stroke id. Adding the same stroke
                // again does not move it, but the ellipse is still recomputed and the event still
                // fires.
                _points.TryAdd(strokeId, point);
            }

            UpdateEllipse(silent, strokeId);
        }

        public void Remove(Guid strokeId, bool silent = false)
        {
            lock (_lock)
            {
                if (_points == null)
                    return;

                _points.TryRemove(strokeId, out _);
            }

            UpdateEllipse(silent);
        }

        private void UpdateEllipse(bool silent = false, Guid? strokeId = null)
        {
            lock (_lock)
            {
                if (_points == null)
                    return;

                var xList = _points.Select(x => x.Value.X).ToArray();
                var zList = _points.Select(x => x.Value.Z).ToArray();
                
                // The ellipse is fitted to X and Z only, so height plays no part in its shape and
                // is attached afterwards as an average.
                var ellipse = QuavitoDispersionEllipseCalculation.CalculateDispersionEllipse(xList, zList, 0);
                // DefaultIfEmpty gives an average height of 0 for an empty set, where Average
                // would otherwise throw.
                var avgY = _points.Values.DefaultIfEmpty(Vector3.Zero).Average(x => x.Y);

                ellipse = ellipse.UpdateAverageY(avgY);
                ellipse = ellipse.UpdateNormalized(IsNormalized);

                DispersionEllipse = ellipse;
            }

            // The event fires after the lock is released. It carries the stroke id only when the
            // change was an Add, and null after Remove or Reset.
            if (OnUpdateEllipseDone != null && !silent)
                OnUpdateEllipseDone?.Invoke(this, strokeId);
        }
    }
}
