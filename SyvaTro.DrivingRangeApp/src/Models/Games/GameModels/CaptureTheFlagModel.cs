/*
 * Drives the capture-the-flag game, where a player's score on a target redraws that target as a
 * colored circle. The circle's radius comes from the score payload, and a radius marker labels it.
 * UpdateTargets and InitializeView store the targets and bay that PlayerScoreUpdated needs. Each
 * qualifying score first removes the target's old circle and marker, then adds fresh ones on the
 * main thread.
 */
using System;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.CourseModels;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using Newtonsoft.Json;
using System.Collections.Generic;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Models.Settings;
using Microsoft.Extensions.Logging;
using OverlayViews = SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SkiaOverlays = SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    public class CaptureTheFlagModel : BaseGameModel
    {
        public CaptureTheFlagModel(GameRenderingType type, ICourseService courseService, IPropertyInfoService propertyInfoService, IMeasurementValueService measurementValueService, ILogger logger, Func<string, string> titleForTargetFunc) : base(type, measurementValueService, titleForTargetFunc)
        {
            _propertyInfoService = propertyInfoService;
            // Kept so the score handler can pick top-view or trajectory overlay types.
            _gameRenderingType = type;

            if (type == GameRenderingType.CaptureTop)
            {
                // CaptureTop gets a dispersion rendering; any other type falls to the trajectory
                // course model.
                CourseModel = new GameCaptureTheFlagTopCourseModel(new DispersionRendering(logger){DebugName = "GameCaptureTheFlagTop - Background"}, courseService);
            }
            else
            {
                CourseModel = new GamesCaptureTheFlagTrajectoryCourseModel(new TrajectoryRendering(logger){DebugName = "GamesCaptureTheFlagTrajectory - Foreground"}, courseService);
            }

            // Unlike bull's-eye, no final trajectory is shown in either view; only the final ball
            // drawing, colored by player.
            var settings = new StrokeCollectionSettings
            {
                GroupBy = StrokeCollectionGroupingSettings.GamesLastStrokeOnly,
                Total = true,
                Normalized = false,
                ShowFinalTrajectory = false,
                ShowFinalBallDrawing = true,
                ShowDispersionEllipse = false,
                AddBallDrawingsOnForegroundLayer = true,
                UseSkiaBallDrawings = true,
                GetBallColor = playerId => GetPlayerColorFromId(playerId)
            };

            StrokeCollectionManager = new StrokeCollectionManager(CourseModel.Rendering, settings);
        }

        public override void InitializeView(Bay bay)
        {
            base.InitializeView(bay);
            // Stored here because the base class's bay is private and UpdateTargetRadii needs it
            // for the marker distance.
            _bay = bay;
        }

        /// <summary>
        /// Finds the target's distance or radius marker and its capture-the-flag overlay, then
        /// removes them on the main thread. Because the loops overwrite the match, only the last
        /// matching item of each kind is removed.
        /// </summary>
        private void RemoveCaptureTheFlagRenderingForTarget(Target target)
        {
            var courseRendering = this.CourseModel?.Rendering;
            if (courseRendering == null) return;

            // ToList takes a snapshot, so later removals do not alter the collection being
            // searched.
            var distanceMarkers = courseRendering.OverlayViews.Where(ov =>
                ov.OverlayType == OverlayViews.OverlayViewType.CircleWithDistanceMarker ||
                ov.OverlayType == OverlayViews.OverlayViewType.TrajectoryCircleWithRadiusMarker).ToList();

            OverlayViews.OverlayViewModel removeDistanceMarker = null;

            if (distanceMarkers != null)
            {
                foreach (var marker in distanceMarkers)
                {
                    if (marker.Id == target.Id)
                    {
                        removeDistanceMarker = marker;
                    }
                }
            }

            if (removeDistanceMarker != null)
            {
                InvokeOnMainThread(() =>
                {
                    courseRendering.RemoveOverlayView(removeDistanceMarker);
                });
            }


            // Overlays are matched through their rendering's TargetId, which UpdateTargetRadii
            // sets when it creates them.
            var ctfRenderings = courseRendering.SkiaOverlays.Where(x => x.OverlayType == SkiaOverlays.SkiaOverlayType.CaptureTheFlag).ToList();
            SkiaOverlays.SkiaOverlay removeTarget = null;

            if (ctfRenderings != null)
            {
                foreach (var ctf in ctfRenderings)
                {
                    if (ctf.SkiaOverlayRendering is CaptureTheFlagRendering rendering)
                    {
                        if (rendering.TargetId == target.Id)
                        {
                            removeTarget = ctf;
                        }
                    }
                }
            }

            if (removeTarget != null)
            {
                InvokeOnMainThread(() =>
                {
                    courseRendering.RemoveSkiaOverlay(removeTarget);
                });
            }
        }

        public override void UpdateTargets(List<Target> targets, List<PlayerScoreUpdatedEventArgs> scoreEvents)
        {
            base.UpdateTargets(targets, scoreEvents);
            // Kept so score events, which name a target by id, can be matched to a Target.
            _targets = targets;
        }

        public override void PlayerScoreUpdated(PlayerScoreUpdatedEventArgs args)
        {
            base.PlayerScoreUpdated(args);

            // Update radius if a new target is hit / new trajectory
            if (!args.ScoreUpdatedEventArgs.UpdateOfPreviousScore &&
                args.ScoreUpdatedEventArgs.Score == 0) { return; }
            UpdateTargetRadii(args);
        }

        private void UpdateTargetRadii(PlayerScoreUpdatedEventArgs args)
        {
            // Does nothing until UpdateTargets and InitializeView have both been called.
            if (this._targets == null || _bay == null) return;

            if (args.ScoreUpdatedEventArgs.Payload.IsNullOrEmpty()) { return; }

            // The payload carries the target id, radius and optional ball position for this score.
            var eventTarget = args.ScoreUpdatedEventArgs.Payload.ToObject<CaptureTheFlagTarget>();
            var target = this._targets.FirstOrDefault(x => x.Id.Equals(eventTarget.TargetId));

            if (target == null) { return; }
            // A new score without a value stops here, before any rendering is removed.
            if (!args.ScoreUpdatedEventArgs.Score.HasValue && !args.ScoreUpdatedEventArgs.UpdateOfPreviousScore) { return; }
            // Clears the old circle and marker first, so each target keeps only one of each.
            RemoveCaptureTheFlagRenderingForTarget(target);

            var targetZone = target.ToSkiaTarget(SkiaOverlays.SkiaOverlayType.CaptureTheFlag);

            // A rendering of another kind means no overlay is added.
            if (targetZone.SkiaOverlayRendering is not CaptureTheFlagRendering ctfRendering) return;

            ctfRendering.Radius = (float)eventTarget.Radius;
            ctfRendering.FillColor = args.Player.Color;
            ctfRendering.TargetId = target.Id;

            // When the payload moves the ball, the overlay takes the new ball coordinates and does
            // not draw its line and ball.
            if (eventTarget.UpdateBallPosition)
            {
                ctfRendering.DrawLineAndBall = false;
                ctfRendering.BallX = (float)eventTarget.BallX;
                ctfRendering.BallZ = (float)eventTarget.BallZ;
            }

            // A larger radius gets a lower ZIndex: radius 12 gives -12 and radius 5 gives -5, so
            // the smaller circle has the higher value.
            targetZone.ZIndex = (-((float)eventTarget.Radius));

            InvokeOnMainThread(() =>
            {
                var courseRendering = CourseModel?.Rendering;
                if (courseRendering == null)
                {
                    return;
                }

                // In the trajectory view, all ball overlay views are cleared whenever a circle is
                // redrawn.
                if (_gameRenderingType == GameRenderingType.CaptureTrajectory)
                {
                    courseRendering.RemoveAllOverlayViewsWithType(OverlayViews.OverlayViewType.Ball);
                }

                // Removes any radius marker OverlayViews on that target
                // This is done to ensure the labels are updated when a new value is sent in.
                courseRendering.OverlayViews.Where(x =>
                    (x.OverlayType == OverlayViews.OverlayViewType.CaptureTheFlagRadiusMarkerTop && x.Id == target.Id) ||
                    (x.OverlayType == OverlayViews.OverlayViewType.TrajectoryCircleWithRadiusMarker &&
                     x.Id == target.Id)
                ).ToList().ForEach(CourseModel.Rendering.RemoveOverlayView);

                // The subtitle is the radius converted by FormatToDistanceFloat, rounded to one
                // decimal place and followed by the short unit of the CarryActual property, for
                // example 12.345 gives "12.3" plus that unit. FormattedDistance holds the rounded
                // target-to-bay distance.
                courseRendering.OverlayViews.Add(new OverlayViews.OverlayViewModel
                {
                    Title = TitleForTargetFunc.Invoke(target.Id),

                    Id = target.Id,
                    Subtitle = Math.Round(Convert.ToDouble(FormatDistanceHelper.FormatToDistanceFloat(MeasurementValueService,ctfRendering.Radius)), 1) + " " + _propertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual").ShortUnit,
                    PositionXYZ = new[]
                    {
                        (float) target.SiteLocation.X,
                        (float) target.SiteLocation.Y,
                        (float) target.SiteLocation.Z
                    },
                    OverlayAnchor = OverlayAnchor.Site,
                    OverlayType = _gameRenderingType == GameRenderingType.CaptureTop
                        ? OverlayViews.OverlayViewType.CaptureTheFlagRadiusMarkerTop
                        : OverlayViews.OverlayViewType.TrajectoryCircleWithRadiusMarker,
                    Color = ctfRendering.FillColor,
                    FormattedDistance = FormatDistanceHelper.FormatAsRoundedTargetDistance(MeasurementValueService,target.SiteLocation.DistanceToBay(_bay))
                });

                // Adds the new circle after the marker, in the same main-thread step.
                courseRendering.AddSkiaOverlay(targetZone);
            });
        }

        private readonly IPropertyInfoService _propertyInfoService;
        private Bay _bay;
        private List<Target> _targets;
        private GameRenderingType _gameRenderingType;
    }
}
