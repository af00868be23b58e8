/*
 * A top-view course model for choosing the target line. It places one tappable label per target
 * over the site and marks the target farthest from the bay as selected.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    public class TargetLineSelectionModel : BaseCourseModel
    {
        public override ViewType ViewType => ViewType.Top;

        private IMeasurementValueService _measurementValueService;

        public TargetLineSelectionModel(ICourseService courseService,
                                IMeasurementValueService measurementValueService,
                                DispersionRendering rendering) : base(rendering, courseService)
        {
            _measurementValueService = measurementValueService;
            ShowTargetLine = true;
        }

        /// <summary>
        /// Null targets leave the current targets and labels unchanged. Otherwise the new list is
        /// stored at once. On the main thread, the earlier clickable labels are removed before new
        /// ones are added, so repeated calls do not stack duplicates. Each label carries the
        /// target's title from the session service, its distance to the bay rounded for display,
        /// its site coordinates as floats and the OnTargetTap handler. Only the farthest target
        /// starts selected.
        /// </summary>
        public void UpdateTargets(IEnumerable<Target> targets,
                                  ISessionService sessionService)
        {
            if (targets == null) { return; }

            Targets = targets;

            InvokeOnMainThread(() =>
            {
                Rendering.RemoveAllOverlayViewsWithType(OverlayViewType.ClickableLabel);
                SelectedTarget = _bay.GetFarthestTargetFromBay(Targets);

                Targets.ForEach(target =>
                {
                    var targetLabel = new OverlayViewModel
                    {
                        Id = target.Id,
                        Title = sessionService.GetTitleForTarget(target.Id),
                        Subtitle = CourseHelper.FormatAsRoundedTargetDistance(target.SiteLocation.DistanceToBay(_bay), _measurementValueService),
                        OverlayType = OverlayViewType.ClickableLabel,
                        OverlayAnchor = OverlayAnchor.Site,
                        PositionXYZ = new[] { (float)target.SiteLocation.X, (float)target.SiteLocation.Y, (float)target.SiteLocation.Z },
                        CanDeselect = false,
                        IsSelected = SelectedTarget == target,
                        OnTapAction = OnTargetTap
                    };

                    Rendering.OverlayViews.Add(targetLabel);
                });
            }, true);
        }
    }
}
