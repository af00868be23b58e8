/*
 * Draws targets on a top-down course view as tappable labels. UpdateTargets stores the new targets
 * and then, on the main thread, clears the earlier clickable labels. It adds one overlay per
 * target, titled by the session service, labelled with its rounded distance from the bay and
 * placed at its site coordinates. Taps go to OnTargetTap, and the label matching the passed-in
 * target starts out selected.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Menu
{
    public class TargetSelectionCourseModel : BaseCourseModel
    {
        private readonly ISessionService _sessionService;

        public override ViewType ViewType => ViewType.Top;

        public TargetSelectionCourseModel(ICourseService courseService, ISessionService sessionService, ICourseRendering rendering) : base(rendering, courseService)
        {
            _sessionService = sessionService;
        }

        public void UpdateTargets(
            IEnumerable<Target> targets,
            Bay bay,
            IMeasurementValueService measurementValueService,
            Target currentSelectedTarget = null)
        {
            // A null list returns at once, so the earlier targets, labels and selection stay as
            // they were. An empty list clears every label.
            if (targets == null)
            {
                return;
            }

            Targets = targets;

            InvokeOnMainThread(() =>
            {
                // Clearing first keeps labels from piling up when this is called again. It removes
                // only clickable labels, so other overlay types stay.
                Rendering.RemoveAllOverlayViewsWithType(OverlayViewType.ClickableLabel);
                SelectedTarget = currentSelectedTarget;

                foreach (var target in Targets)
                {
                    // The selection is applied both to SelectedTarget and to each label's
                    // IsSelected flag. With no current target, no label is selected.
                    var overlayViewModel = new OverlayViewModel
                    {
                        Title = _sessionService.GetTitleForTarget(target.Id),
                        Subtitle = CourseHelper.FormatAsRoundedTargetDistance(target.SiteLocation.DistanceToBay(bay), measurementValueService),
                        PositionXYZ = new [] { (float)target.SiteLocation.X, (float)target.SiteLocation.Y, (float)target.SiteLocation.Z },
                        OverlayAnchor = OverlayAnchor.Site,
                        OverlayType = OverlayViewType.ClickableLabel,
                        OnTapAction = OnTargetTap,
                        Id = target.Id,
                        CanDeselect = false,
                        IsSelected = currentSelectedTarget != null && target == currentSelectedTarget
                    };

                    // Overlays are added inside the main-thread callback, after the removal, so
                    // the rendering never holds old and new labels at once.
                    Rendering.OverlayViews.Add(overlayViewModel);
                }
            });
        }
    }
}
