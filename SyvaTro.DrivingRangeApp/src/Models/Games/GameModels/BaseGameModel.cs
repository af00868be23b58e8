/*
 * Base class for the game views: it forwards live-trajectory, measurement and animation events to
 * a course model and a stroke collection manager, and it rebuilds the target overlays on the
 * course rendering. Derived constructors must assign both CourseModel and StrokeCollectionManager,
 * and the manager draws into the course model's rendering. Work that touches the stroke manager or
 * the overlays is posted through InvokeOnMainThread, while the course model receives measurements
 * and live trajectories on the calling thread. UpdateTargets reads the bay stored by
 * InitializeView and the game stored by SetCurrentGame, so both must be called first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MvvmCross.Plugin.Color;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using OverlayViews = SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SkiaOverlays = SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    /// <summary>
    /// Property-change notifications come from MvxNotifyPropertyChanged, which also supplies the
    /// InvokeOnMainThread used throughout.
    /// </summary>
    public abstract class BaseGameModel : MvxNotifyPropertyChanged, IGameModel
    {
        /// <summary>
        /// Maps a target id to the title shown on that target's overlay view.
        /// </summary>
        protected readonly Func<string, string> TitleForTargetFunc;

        /// <summary>
        /// Only stores its arguments: CourseModel and StrokeCollectionManager stay null until the
        /// derived constructor assigns them, and every forwarding method below dereferences them.
        /// </summary>
        protected BaseGameModel(GameRenderingType gameRenderingType,
            IMeasurementValueService measurementValueService,
            Func<string, string> titleForTargetFunc)
        {
            GameRenderingType = gameRenderingType;
            MeasurementValueService = measurementValueService;
            TitleForTargetFunc = titleForTargetFunc;
        }

        public TrajectoryCourseModel CourseModel { get; protected set; }

        public GameRenderingType GameRenderingType { get; }
        public virtual void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
        {
            StrokeCollectionManager.OnLiveTrajectoryCarryAnimationCompletedEvent(stroke);
        }

        public virtual void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke)
        {
            StrokeCollectionManager.OnLiveTrajectoryTotalAnimationCompletedEvent(stroke);
        }

        /// <summary>
        /// Called when new measurements arrive
        /// </summary>
        /// <param name="stroke"></param>
        public virtual void OnMeasurement(StrokeWrapper stroke)
        {
            // The course model gets the stroke at once, with the manager's current total-distance
            // flag; the manager's own update waits for the main thread.
            CourseModel.OnMeasurement(stroke, StrokeCollectionManager.Settings.Total);
            InvokeOnMainThread(() => StrokeCollectionManager.OnMeasurement(stroke));
        }

        public virtual void UpdateDistanceMode(bool isTotalGame)
        {
            // Reads, changes and writes back the settings on the main thread, and hands the
            // changed object to UpdateSettings so the manager applies the new distance mode.
            InvokeOnMainThread(() =>
            {
                var settings = StrokeCollectionManager.Settings;
                settings.Total = isTotalGame;
                StrokeCollectionManager.UpdateSettings(settings);
            });
        }

        public virtual void InitializeView(Bay bay)
        {
            // Kept for UpdateTargets, which measures each target's distance to this bay.
            this._bay = bay;
            CourseModel.InitializeView(bay);
        }

        public virtual void UpdateLiveTrajectory(LiveTrajectory liveTrajectory) =>
            CourseModel.UpdateLiveTrajectory(liveTrajectory);

        public virtual void AddLiveTrajectory(LiveTrajectory liveTrajectory, DateTime startTime) =>
            CourseModel.AddLiveTrajectory(liveTrajectory, startTime);

        public virtual void Clear()
        {
            InvokeOnMainThread(() =>
            {
                CourseModel.ClearTrajectories();
                StrokeCollectionManager.Clear();
            });
        }

        /// <summary>
        /// Empty hook; CaptureTheFlagModel overrides it to redraw a target's radius.
        /// </summary>
        public virtual void PlayerScoreUpdated(PlayerScoreUpdatedEventArgs args)
        {
        }

        public virtual void SetCurrentGame(Game currentGame)
        {
            // Its template supplies the target radii in UpdateTargets, so this must be set before
            // targets arrive.
            CurrentGame = currentGame;
        }

        public virtual void UpdateTargets(List<Target> targets, List<PlayerScoreUpdatedEventArgs> scoreEvents)
        {
            InvokeOnMainThread(() =>
            {
                // Targets are added in order of descending X; for example, X values 50, 120 and 80
                // are added as 120, 80, 50.
                var sortedTargets = targets.OrderByDescending(t => t.SiteLocation.X).ToList();
                // Removes the previous target zones, distance markers and flags, so repeated calls
                // replace the overlays instead of stacking them.
                CourseModel.Rendering?.RemoveAllSkiaOverlaysWithType(SkiaOverlays.SkiaOverlayType.TargetZone);
                CourseModel.Rendering?.RemoveAllOverlayViewsWithType(OverlayViews.OverlayViewType.CircleWithDistanceMarker);
                CourseModel.Rendering?.RemoveAllOverlayViewsWithType(OverlayViews.OverlayViewType.Flag);

                foreach (var target in sortedTargets)
                {
                    var targetZone = target.ToSkiaTarget(SkiaOverlayType.TargetZone);
                    if (targetZone.SkiaOverlayRendering is TargetZoneRendering targetZoneRendering)
                    {
                        // The template works out the zone radii from the target, the bay and the
                        // score events so far.
                        targetZoneRendering.Radii = CurrentGame.Template.GetTargetRadii(target, this._bay, scoreEvents);
                    }

                    OverlayViews.OverlayViewType overlayViewType;
                    string formattedDistance;
                    // A top view labels each target with its rounded distance to the bay; other
                    // views show a flag with an empty subtitle.
                    if (GameRenderingType.IsTopViewRendering())
                    {
                        overlayViewType = OverlayViews.OverlayViewType.CircleWithDistanceMarker;
                        formattedDistance =
                            FormatDistanceHelper.FormatAsRoundedTargetDistance(MeasurementValueService, target.SiteLocation.DistanceToBay(_bay));
                    }
                    else
                    {
                        overlayViewType = OverlayViews.OverlayViewType.Flag;
                        formattedDistance = "";
                    }

                    CourseModel.Rendering?.AddSkiaOverlay(targetZone);
                    // The overlay view is anchored at the target's site coordinates and carries
                    // the target id, which CaptureTheFlagModel later uses to find and remove it.
                    CourseModel.Rendering?.OverlayViews.Add(new OverlayViews.OverlayViewModel
                    {
                        Title = TitleForTargetFunc.Invoke(target.Id),

                        Id = target.Id,
                        Subtitle = formattedDistance,
                        PositionXYZ = new[]
                        {
                            (float) target.SiteLocation.X,
                            (float) target.SiteLocation.Y,
                            (float) target.SiteLocation.Z
                        },
                        OverlayAnchor = OverlayAnchor.Site,
                        OverlayType = overlayViewType
                    });
                }
            });
        }

        /// <summary>
        /// Returns Transparent when there is no game or player list, when the id is empty, or when
        /// the id is not among the players; otherwise it returns that player's color.
        /// </summary>
        protected virtual System.Drawing.Color GetPlayerColorFromId(string playerId)
        {
            if (CurrentGame?.Players == null || playerId == "")
            {
                return System.Drawing.Color.Transparent;
            }

            return CurrentGame.Players.TryGetValue(playerId, out var player) ? player.Color : System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Assigned by derived constructors to a manager that renders into CourseModel.Rendering.
        /// </summary>
        protected StrokeCollectionManager StrokeCollectionManager { get; set; }
        protected IMeasurementValueService MeasurementValueService;

        protected Game CurrentGame;
        /// <summary>
        /// This field is private, so CaptureTheFlagModel keeps its own copy of the bay.
        /// </summary>
        private Bay _bay;
    }
}
