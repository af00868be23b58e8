/*
 * Owns the trajectories that the range view draws and renders them each frame through
 * TrajectoryDrawing. A finished shot is held as a static array of positions. A shot in flight
 * becomes a TimedLiveTrajectoryAnimation, which is registered at once but handed to the
 * TimedAnimationController only after a fixed delay; at that point the static shot is also
 * cleared. Live packets and the final measurement are routed to that animation by id, and the
 * controller's completion callback removes it again. Metadata for both kinds is kept by id; when
 * none is stored, a default built from the ground height is used. The dictionaries are concurrent,
 * and the delayed start reaches them from a background task.
 */
using Humanizer;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using SyvaTro.Api.Data.Golf;
using SyvaTro.Api.Measures;
using Units = SyvaTro.Api.Measures.Units;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.Graphics3D.Skia;
using LiveTrajectory = SyvaTro.Api.Range.Abstractions.Data.LiveTrajectory;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory
{
    public class TrajectoryController
    {
        private TimedAnimationController _animationController = new TimedAnimationController();
        /// <summary>
        /// Holds at most one entry, because AddTrajectory clears it before adding.
        /// </summary>
        private ConcurrentDictionary<Guid, BallPosition[]> _trajectoryBallPositions = new ConcurrentDictionary<Guid, BallPosition[]>();
        private ConcurrentDictionary<Guid, TrajectoryMetaData> _trajectoryFinalData = new ConcurrentDictionary<Guid, TrajectoryMetaData>();
        private ConcurrentDictionary<Guid, TimedLiveTrajectoryAnimation> _liveTrajectoryAnimations = new ConcurrentDictionary<Guid, TimedLiveTrajectoryAnimation>();

        public Vector3 SiteOffset { get; set; }
        public float GroundHeight { get; set; }
        public float TrajectoryWidth { get; set; } = 0.35f;
        public bool EnableDebug = false;

        private bool _needsAnimation;
        private readonly List<float> _renderDurations = new List<float>();
        /// <summary>
        /// True while the controller has animations, or when state has changed since the last
        /// Display; it tells the caller another frame is needed.
        /// </summary>
        public bool NeedsAnimation => _animationController.HasRunningAnimations || _needsAnimation;

        public TrajectoryStyle TrajectoryStyle { get; set; }
        public float Display(SkiaRenderer r, float fps, Microsoft.Extensions.Logging.ILogger logger)
        {
            var sw = new Stopwatch();
            sw.Start();

            // Running animations are stepped first, so the CurrentValue arrays read below belong
            // to this frame.
            _animationController.Next();

            Dictionary<TrajectoryMetaData, BallPosition[]> model = new Dictionary<TrajectoryMetaData, BallPosition[]>();
            foreach (var animation in _liveTrajectoryAnimations)
            {
                _trajectoryFinalData.TryGetValue(animation.Key, out var metaData);
                if (metaData == null)
                    metaData = new TrajectoryMetaData(animation.Key, GroundHeight);
                model.Add(metaData, animation.Value.CurrentValue);
            }

            foreach (var staticTrajectory in _trajectoryBallPositions)
            {
                _trajectoryFinalData.TryGetValue(staticTrajectory.Key, out var metaData);
                if (metaData == null)
                    metaData = new TrajectoryMetaData(staticTrajectory.Key, GroundHeight);

                // A static trajectory is added only if no live entry already uses an equal
                // metadata key.
                if (!model.ContainsKey(metaData))
                {
                    model.Add(metaData, staticTrajectory.Value);
                }
            }

            // While a static trajectory exists, only that entry is drawn, picked from the model by
            // its id, and the live entries in the model are left out.
            if (model?.Count > 0 && _trajectoryBallPositions.Count > 0)
            {
                var staticShotTrajectories = new Dictionary<TrajectoryMetaData, BallPosition[]>();
                var ballPositionKey = _trajectoryBallPositions.First().Key;
                var kvp = model.FirstOrDefault(t => t.Key.TrajectoryId == ballPositionKey);
                if (!kvp.Equals(default(KeyValuePair<TrajectoryMetaData, BallPosition[]>)) && kvp.Value != null)
                    staticShotTrajectories.Add(kvp.Key, kvp.Value);
                TrajectoryDrawing.Draw(r, staticShotTrajectories, SiteOffset, TrajectoryWidth, SkiaSharp.SKColors.White, logger);
            }
            else
                TrajectoryDrawing.Draw(r, model, SiteOffset, TrajectoryWidth, SkiaSharp.SKColors.White, logger);
            _needsAnimation = false;


            sw.Stop();
            // Keeps up to twenty timing samples. The call that finds twenty clears them without
            // adding, so collection starts over.
            if (_renderDurations.Count < 20)
            {
                _renderDurations.Add(sw.ElapsedMilliseconds);
            }
            else
            {
                _renderDurations.Clear();
            }

            // Returns the time spent in this method, in whole milliseconds.
            return sw.ElapsedMilliseconds;
        }

        public void AddTrajectory(Guid strokeId, BallTrajectory[] trajectory, bool isShowingTotal)
        {
            if (trajectory == null)
                return;

            // Adding a shot replaces any previous static trajectory.
            _trajectoryBallPositions.Clear();
            var ballPositions= TrajectoryGenerator.GetPositionsArrayFromTrajectroy(strokeId, trajectory, out var metaData, GroundHeight, isShowingTotal);
            _trajectoryBallPositions.TryAdd(strokeId, ballPositions);
            _trajectoryFinalData.AddOrUpdate(strokeId, metaData, (_, _) => metaData);
            _needsAnimation = true;
        }

        public void ClearTrajectories()
        {
            _trajectoryBallPositions.Clear();
            _needsAnimation = true;
        }

        public void OnLiveTrajectoryCompleted(Guid animationId)
        {
            // Passed to each live animation as its OnComplete and invoked by the animation
            // controller; removing the entry here stops Display from drawing it.
            _liveTrajectoryAnimations.TryRemove(animationId, out _);

            _needsAnimation = true;
        }

        public void AddLiveTrajectory(LiveTrajectory liveTrajectory, DateTime startTime, Action InvokeDelayed)
        {
            // A repeated id only requests a redraw. On the first packet, nothing is registered
            // unless it carries at least one position.
            if (!_liveTrajectoryAnimations.Any(animation => animation.Key == liveTrajectory.Id))
            {
                if (!liveTrajectory.PositionList.Any())
                    return;
                var ballPositions = liveTrajectory.PositionList.Select(p =>
                        new BallPosition(p.Time, new Vector3D<Units.Length, Units.Meters>(p.Position[0], p.Position[1], p.Position[2])))
                    .ToArray();
                var delay = TrajectoryConstants.LiveTrajectoryAnimationDelay;
                // The animation's start time is shifted by the same delay that the task below
                // waits before adding it to the controller.
                var animation = new TimedLiveTrajectoryAnimation(liveTrajectory.Id, ballPositions, startTime+delay, OnLiveTrajectoryCompleted, EnableDebug);
                _liveTrajectoryAnimations.TryAdd(liveTrajectory.Id, animation);
                var finalData = new TrajectoryMetaData(liveTrajectory.Id, GroundHeight);
                _trajectoryFinalData.AddOrUpdate(liveTrajectory.Id, finalData, (_, _) => finalData);
                // After the delay, the animation is looked up again, since it may have been
                // removed in the meantime, and Add ignores a null. Clearing the static shot at
                // this point lets the live one be drawn, and InvokeDelayed lets the caller react
                // to the start.
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(delay);
                    _liveTrajectoryAnimations.TryGetValue(liveTrajectory.Id, out var runningAnimation);
                    _trajectoryBallPositions.Clear();
                    _animationController.Add(runningAnimation);
                    InvokeDelayed?.Invoke();
                });
            }
            _needsAnimation = true;
        }

        public void UpdateLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            if ((liveTrajectory == null) || !liveTrajectory.PositionList.Any())
                return;
            _liveTrajectoryAnimations.TryGetValue(liveTrajectory.Id, out var animation);
            if (animation != null)
            {
                var ballPositions = liveTrajectory.PositionList.Select(p =>
                        new BallPosition(p.Time, new Vector3D<Units.Length, Units.Meters>(p.Position[0], p.Position[1], p.Position[2])))
                    .ToArray();
                // Packets for ids that are not live are dropped, and the animation itself ignores
                // them after its final measurement.
                animation.OnLiveTrajectory(ballPositions);
            }
        }

        public void OnFinalMeasurement(Guid trajectoryId, BallTrajectory[] trajectory, bool isShowingTotal)
        {
            if (trajectory == null)
            {
                return;
            }
            // The final measurement applies only to a shot that is still animating. Otherwise the
            // method returns without requesting a redraw.
            _liveTrajectoryAnimations.TryGetValue(trajectoryId, out var animation);
            if (animation != null)
            {
                animation.OnFinalMeasurement(TrajectoryGenerator.GetPositionsArrayFromTrajectroy(trajectoryId, trajectory, out var finalData, GroundHeight, isShowingTotal));
                _trajectoryFinalData.AddOrUpdate(trajectoryId, finalData, (_, _) => finalData);
            }
            else
            {
                return;
            }

            _needsAnimation = true;
        }

        public double GetCurrentDistanceOfTrajectory(Guid trajectoryId)
        {
            _liveTrajectoryAnimations.TryGetValue(trajectoryId, out var animation);
            if (animation != null)
            {
                // Steps the animation directly, outside the controller, so its CurrentValue is
                // brought up to date before measuring.
                animation.Next();
                var currentHead = animation.CurrentValue?.Last();
                var currentTail = animation.CurrentValue?.First();
                if (currentTail.HasValue && currentHead.HasValue)
                {
                    // The distance runs from the first shown point to the newest one. Zero is
                    // returned when the id is not live or the prefix is null.
                    return currentTail.Value.DistanceTo(currentHead.Value, true);
                }
            }

            return 0d;
        }

        public void Reset()
        {
            // The animation controller is not replaced, so animations already added to it keep
            // running, and their completion callbacks find nothing to remove in the new
            // dictionary.
            _trajectoryBallPositions = new ConcurrentDictionary<Guid, BallPosition[]>();
            _trajectoryFinalData = new ConcurrentDictionary<Guid, TrajectoryMetaData>();
            _liveTrajectoryAnimations = new ConcurrentDictionary<Guid, TimedLiveTrajectoryAnimation>();
        }
    }
}
