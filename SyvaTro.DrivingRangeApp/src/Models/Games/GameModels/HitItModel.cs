/*
 * Drives the hit-it game display on top of BaseGameModel. The constructor picks a top dispersion
 * course model or a trajectory course model by rendering type and sets up a
 * StrokeCollectionManager using GamesLastStrokeOnly grouping and player-coloured balls. Each new
 * live trajectory gets a CancellationTokenSource and a thread-pool loop that polls the trajectory
 * service every 100 ms and raises OnDistanceChangedEvent; the matching animation-completed
 * callback cancels the loop and forgets it. In top view, score updates add a distance marker
 * overlay and then keep only the player's markers at their greatest distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using Newtonsoft.Json;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games.CourseModels;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameModels
{
    /// <summary>
    /// Model for GameHitItTrajectory or GameHitItTop
    /// </summary>
    public class HitItModel : BaseGameModel
    {
        /// <summary>
        /// Maps a live trajectory id to the token source that stops its UpdateLoop;
        /// AddLiveTrajectory adds entries, and CancelUpdateLoop removes them.
        /// </summary>
        private readonly Dictionary<Guid, CancellationTokenSource> _currentLiveTrajectories =
            new Dictionary<Guid, CancellationTokenSource>();
        private ITrajectoryService _trajectoryService;

        public HitItModel(GameRenderingType type, ICourseService courseService, ITrajectoryService trajectoryService,
            IMeasurementValueService measurementValueService,
            ILogger logger, Func<string, string> titleForTargetFunc) : base(type, measurementValueService, titleForTargetFunc)
        {
            _trajectoryService = trajectoryService;

            // Any type other than HitItTop falls through to the trajectory course model.
            if (type == GameRenderingType.HitItTop)
            {
                CourseModel = new GameHitItTopCourseModel(
                    new DispersionRendering(logger) {DebugName = "GameHitItTop"}, courseService);
            }
            else
            {
                CourseModel = new GameHitItTrajectoryCourseModel(
                    new TrajectoryRendering(logger) {DebugName = "GameHitItTrajectory"}, courseService);
            }

            // ShowFinalTrajectory is true only for non-top renderings, so HitItTop draws no final
            // trajectory. Total is true, so update loops end on the total animation rather than
            // the carry animation.
            var settings = new StrokeCollectionSettings
            {
                GroupBy = StrokeCollectionGroupingSettings.GamesLastStrokeOnly,
                Total = true,
                Normalized = false,
                ShowDispersionEllipse = false,
                ShowFinalTrajectory = false == type.IsTopViewRendering(),
                AddBallDrawingsOnForegroundLayer = true,
                UseSkiaBallDrawings = true,
                GetBallColor = (playerId) => {
                        return GetPlayerColorFromId(playerId);
                    }
            };
            
            // Must run after CourseModel is assigned, because it reads CourseModel.Rendering.
            StrokeCollectionManager = new StrokeCollectionManager(CourseModel.Rendering, settings);
            
        }

        public override void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
        {
            base.OnLiveTrajectoryCarryAnimationCompletedEvent(stroke);

            // With Total false, the loop stops when the carry animation ends; the total handler
            // covers the true case, so for a given setting only one of the two handlers cancels.
            if (StrokeCollectionManager.Settings.Total == false)
            {
                CancelUpdateLoop(stroke);
            }
        }

        public override void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke)
        {
            base.OnLiveTrajectoryTotalAnimationCompletedEvent(stroke);

            if (StrokeCollectionManager.Settings.Total)
            {
                CancelUpdateLoop(stroke);
            }
        }

        private void CancelUpdateLoop(StrokeWrapper stroke)
        {
            var trajectoryId = stroke.Id;
            
            // An empty stroke id cancels and forgets every running loop, not just one.
            if (trajectoryId == Guid.Empty)
            {
                foreach (var tokenSource in _currentLiveTrajectories.Values)
                {
                    tokenSource.Cancel();
                }

                _currentLiveTrajectories.Clear();
                
                return;
            }
            
            // Unknown ids are ignored, so a second completion for the same stroke does nothing.
            if (_currentLiveTrajectories.TryGetValue(trajectoryId, out var cts))
            {
                cts.Cancel();
                _currentLiveTrajectories.Remove(trajectoryId);
            }
        }

        public override void AddLiveTrajectory(
            SyvaTro.Api.Range.Abstractions.Data.LiveTrajectory liveTrajectory, DateTime startTime)
        {
            base.AddLiveTrajectory(liveTrajectory, startTime);

            var trajectoryId = liveTrajectory.Id;

            // CancellationToken must be saved to make it possible to cancel the UpdateLoop task on completion of the animation.
            if (!_currentLiveTrajectories.ContainsKey(trajectoryId))
            {
                // A repeated add for an id that is already tracked starts no second loop, although
                // the base method still runs.
                var cts = new CancellationTokenSource();
                _currentLiveTrajectories.Add(trajectoryId, cts);

                // The loop runs on the thread pool, so OnDistanceChangedEvent handlers are invoked
                // off the UI thread.
                Task.Run(() => UpdateLoop(trajectoryId, cts.Token));
            }
        }

        public override void PlayerScoreUpdated(PlayerScoreUpdatedEventArgs args)
        {
            base.PlayerScoreUpdated(args);

            UpdateShotMarkers(args);
        }

        public EventHandler<DistanceChangedEventArgs> OnDistanceChangedEvent { get; set; }

        private async Task UpdateLoop(Guid liveTrajectoryId, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Each pass waits 100 ms, giving about ten distance updates a second. Cancelling
                // during the wait ends the task through a TaskCanceledException rather than
                // through the while check.
                await Task.Delay(100, token);
                var distance = _trajectoryService.GetCurrentDistanceOfLiveTrajectory(liveTrajectoryId);
                OnDistanceChangedEvent?.Invoke(this, new DistanceChangedEventArgs(distance, liveTrajectoryId));
            }
        }

        private void UpdateShotMarkers(PlayerScoreUpdatedEventArgs args)
        {
            // Markers are drawn only in top-view renderings; trajectory views ignore score updates
            // here.
            if (!GameRenderingType.IsTopViewRendering())
            {
                return;
            }

            // An empty or missing payload means there is no position for a marker, so nothing
            // changes.
            if (args.ScoreUpdatedEventArgs.Payload.IsNullOrEmpty())
            {
                return;
            }

            // The payload supplies the distance and ball X, Y, Z coordinates that place the
            // marker.
            var details = args.ScoreUpdatedEventArgs.Payload.ToObject<HitItGameScoreDetails>();

            // Without a score value, no marker is added, but the pruning below still runs.
            if (args.ScoreUpdatedEventArgs.Score.HasValue)
            {
                // The score is formatted through MeasurementValueService to become the marker
                // subtitle.
                var formattedDistance = FormatDistanceHelper.FormatAsTargetDistance(MeasurementValueService, args.ScoreUpdatedEventArgs.Score.Value);
                
                StrokeCollectionManager.Clear();
                
                // Add new marker
                CourseModel.Rendering.OverlayViews.Add(new OverlayViewModel()
                {
                    Subtitle = formattedDistance,
                    Id = args.Player.PlayerId,
                    Distance = (float)details.Distance,
                    Color = args.Player.Color,
                    PositionXYZ = new [] {(float)details.BallX, (float)details.BallY, (float)details.BallZ},
                    OverlayAnchor = Skia.Overlays.OverlayAnchor.Site,
                    OverlayType = OverlayViewType.HitItDistanceMarkerView,
                    IsAlwaysInViewBounds = true
                });
            }

            // Collects every hit-it distance marker for this player, matched by player id.
            var overlaysOfPlayerWithoutGuid = 
                CourseModel.Rendering?.OverlayViews.Where(x => x.OverlayType == OverlayViewType.HitItDistanceMarkerView && x.Id == args.Player.PlayerId).ToList();
            
            if (overlaysOfPlayerWithoutGuid != null && overlaysOfPlayerWithoutGuid.Any())
            {
                var overlaysToRemove = new List<OverlayViewModel>();
                // Marks every marker below the maximum for removal. For example, markers at 120,
                // 95 and 140 leave only 140; markers tied at the maximum all remain.
                var maxDistance = overlaysOfPlayerWithoutGuid.Max(x => x.Distance);
                foreach (var overlay in overlaysOfPlayerWithoutGuid)
                {
                    if (overlay.Distance.Equals(maxDistance) == false)
                        overlaysToRemove.Add(overlay);
                }

                // Removal happens after the scan so that the overlay collection is not modified
                // while it is being enumerated.
                for (int i= 0; i < overlaysToRemove.Count; i++)
                {
                    CourseModel.Rendering?.RemoveOverlayView(overlaysToRemove.ElementAt(i));
                }
            }
        }
    }
}
