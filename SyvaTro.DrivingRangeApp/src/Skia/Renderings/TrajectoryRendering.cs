/*
 * Course rendering that shows ball trajectories by passing final, live and replayed trajectory
 * data to a TrajectoryController and requesting redraws. Draw renders the course first and then
 * lets the controller draw onto the same renderer. Camera updates copy the site offset and ground
 * height into the controller so trajectories are placed on the site. Live trajectories are tracked
 * by id in RunningLiveTrajectories from AddLiveTrajectory until OnLiveTrajectoryCompleted.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Numerics;
using Microsoft.Extensions.Logging;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings
{
    public class TrajectoryRendering : CourseRendering
    {
        public override string DebugName { get; set; } = "TrajectoryRendering";
        /// <summary>
        /// Ids of live trajectories that were added and not yet completed. The value stored is
        /// always true.
        /// </summary>
        public ConcurrentDictionary<Guid, bool> RunningLiveTrajectories { get; private set; } = new ConcurrentDictionary<Guid, bool>();
        
        protected TrajectoryController TrajectoryController = new TrajectoryController();
        
        private ConcurrentDictionary<Guid, BallTrajectory[]> _trajectories = new ConcurrentDictionary<Guid, BallTrajectory[]>();
        private ILogger _logger;

        /// <summary>
        /// Each lock serialises only calls to its own method. Different methods, and
        /// OnLiveTrajectoryCompleted, which takes no lock, can run at the same time.
        /// </summary>
        private object _onFinalMeasurementLock = new object();
        private object _updateLiveTrajectoryLock = new object();
        private object _addLiveTrajectoryLock = new object();
        
        public TrajectoryRendering(ILogger logger)
        {
            _logger = logger;
        }
        
        /// <summary>
        /// Keeps the view redrawing while the controller still animates, or when a redraw was
        /// requested.
        /// </summary>
        public override bool NeedsDisplay => TrajectoryController.NeedsAnimation || NeedsDisplayWasInvoked;

        public override void Draw(SKCanvas canvas, float fps)
        {
            base.Draw(canvas, fps);
            // The controller draws after the base, so trajectories appear above the course.
            TrajectoryController.Display(LastRenderer, fps, _logger);
        }

        public override void UpdateCameraAndBay(CourseRenderingSetup setup, Vector3 bayLocation)
        {
            base.UpdateCameraAndBay(setup, bayLocation);
            TrajectoryController.SiteOffset = setup.SiteOffset;
            TrajectoryController.GroundHeight = setup.GroundHeight;
        }

        public void OnFinalMeasurement(Guid strokeId, BallTrajectory[] trajectory, bool isShowingTotal)
        {
            lock (_onFinalMeasurementLock)
            {
                TrajectoryController.OnFinalMeasurement(strokeId, trajectory, isShowingTotal);
                NeedsDisplayEventInvoker();
            }
        }
        
        public void UpdateLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            lock (_updateLiveTrajectoryLock)
            {
                TrajectoryController.UpdateLiveTrajectory(liveTrajectory);
            }
        }

        public void AddLiveTrajectory(LiveTrajectory liveTrajectory, DateTime startTime)
        {
            lock (_addLiveTrajectoryLock)
            {
                if (!RunningLiveTrajectories.Any(x => x.Key == liveTrajectory.Id))
                    RunningLiveTrajectories.TryAdd(liveTrajectory.Id, true);
                
                // The controller receives a callback that requests a redraw through this
                // rendering.
                TrajectoryController.AddLiveTrajectory(liveTrajectory, startTime, () => { NeedsDisplayEventInvoker(); });
            }
        }

        public void OnLiveTrajectoryCompleted(Guid strokeId)
        {
            TrajectoryController.OnLiveTrajectoryCompleted(strokeId);
            RunningLiveTrajectories.TryRemove(strokeId, out var val);
            NeedsDisplayEventInvoker();
        }
        
        public void ShowTrajectory(Guid strokeId, BallTrajectory[] trajectory, bool isShowingTotal)
        {
            // Only the most recently shown trajectory is kept in _trajectories.
            _trajectories.Clear();
            _trajectories.TryAdd(strokeId, trajectory);
            TrajectoryController.AddTrajectory(strokeId, trajectory, isShowingTotal);
            NeedsDisplayEventInvoker();
        }

        public void ClearTrajectories()
        {
            TrajectoryController.ClearTrajectories();
            NeedsDisplayEventInvoker();
        }
 
        public bool EnableDebug
        {
            get => TrajectoryController.EnableDebug;
            set => TrajectoryController.EnableDebug = value;
        }
    }
}
