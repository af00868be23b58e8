/*
 * Shows a set of targets on a course rendering and marks one of them as selected. UpdateTargets
 * replaces every target-zone overlay and its debug-only distance label, and keeps its arguments so
 * that OnUnitsChanged can rebuild the labels with the same targets. SetTarget and DeselectTarget
 * manage a single flag label. All rendering changes run inside InvokeOnMainThread callbacks, and
 * each one reads CourseModel, so CourseModel must be set before any of these methods runs.
 */
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice
{
    public abstract class BasePracticeSkiaViewModel<TCourseModel> : MvxNotifyPropertyChanged, IDisposable
        where TCourseModel : class, ICourseModel
    {
        public TCourseModel CourseModel { get; protected set; }

        IEnumerable<Target> _targets;
        Bay _currentBay;
        IMeasurementValueService _measurementValueService;

        public void UpdateTargets(
                IEnumerable<Target> targets,
                Bay bay, IMeasurementValueService measurementValueService)
        {
            // A null list returns before any state is stored, so the earlier targets and their
            // overlays stay in place.
            if (targets == null) { return; }
            // The unsorted input is kept here. OnUnitsChanged passes it back, and the sort below
            // runs again.
            _targets = targets;
            _currentBay = bay;
            _measurementValueService = measurementValueService;
            // The sort goes from nearest to farthest, for example distances 80, 40, 120 become 40,
            // 80, 120. ToList evaluates the sequence once, before the main-thread callback
            // enumerates it.
            targets = targets.OrderBy(t => t.SiteLocation.DistanceToBay(bay)).ToList();

            InvokeOnMainThread(() =>
            {
                // Both overlay types are cleared first, so calling this again replaces the targets
                // instead of duplicating them.
                CourseModel.Rendering.RemoveAllSkiaOverlaysWithType(SkiaOverlayType.TargetZone);
                CourseModel.Rendering.RemoveAllOverlayViewsWithType(OverlayViewType.CircleWithDistanceMarker);

                foreach (var target in targets)
                {
                    CourseModel.Rendering.AddSkiaOverlay(target.ToSkiaTarget(SkiaOverlayType.TargetZone));

                    var distToTarget = target.SiteLocation.DistanceToBay(bay);

                    var overlayLabel = new OverlayViewModel
                    {
                        Subtitle = CourseHelper.FormatAsTargetDistance(distToTarget, measurementValueService),
                        PositionXYZ = new[] { (float)target.SiteLocation.X, (float)target.SiteLocation.Y, (float)target.SiteLocation.Z },
                        OverlayAnchor = OverlayAnchor.Site,
                        OverlayType = OverlayViewType.CircleWithDistanceMarker,
                        IsDebugOnly = true,
                    };
                    // The label is marked IsDebugOnly and uses the unrounded distance format. The
                    // flag in SetTarget uses the rounded format.
                    CourseModel.Rendering.OverlayViews.Add(overlayLabel);
                }
            });
        }

        public void SetTarget(Target target, Bay bay, string title, IMeasurementValueService measurementValueService)
        {
            InvokeOnMainThread(() =>
            {
                // The old flag is removed before the null check, so passing a null target just
                // clears the flag.
                CourseModel.Rendering.RemoveAllOverlayViewsWithType(OverlayViewType.Flag);

                if (target == null) { return; }

                CourseModel.SelectedTarget = target;

                var targetFlagLabel = new OverlayViewModel
                {
                    Title = title,
                    Subtitle = CourseHelper.FormatAsRoundedTargetDistance(target.SiteLocation.DistanceToBay(bay), measurementValueService),
                    PositionXYZ = new[] { (float)target.SiteLocation.X, (float)target.SiteLocation.Y, (float)target.SiteLocation.Z },
                    OverlayAnchor = OverlayAnchor.Site,
                    OverlayType = OverlayViewType.Flag,
                    Id = target.Id,
                };

                CourseModel.Rendering.OverlayViews.Add(targetFlagLabel);
            }
            );
        }

        public void DeselectTarget()
        {
            InvokeOnMainThread(() =>
            {
                CourseModel.Rendering.RemoveAllOverlayViewsWithType(OverlayViewType.Flag);
                // Line overlays are removed along with the flag. CourseModel.SelectedTarget is
                // left unchanged.
                CourseModel.Rendering.RemoveAllSkiaOverlaysWithType(SkiaOverlayType.Line);
            });
        }

        public virtual void OnUnitsChanged()
        {
            // All three stored values must be present. Bay and service can still be null after a
            // non-null UpdateTargets call, and in that case nothing is redrawn.
            if (_targets != null && _measurementValueService != null && _currentBay != null)
            {
                this.UpdateTargets(_targets, _currentBay, _measurementValueService);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is an empty hook for subclasses. Dispose(bool) itself always calls it with true.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }
    }
}
