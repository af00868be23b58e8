/*
 * Keeps a set of live trajectory renderings and drives each one's reveal through a timeline lane.
 * A new trajectory id creates a rendering plus a matching TrajectoryAnimationTimelineEvent and
 * starts the lane, while a known id only gets more positions. While an event runs, the lane's
 * update callback writes the seconds elapsed since its start into the rendering's CurrentProgress,
 * and its end callback raises TrajectoryAnimationEndedEvent with the id. Renderings and lane
 * events are linked by id: Remove drops both, and clearing the list removes every lane event
 * through the collection's Reset notification. Draw paints every shadow before any line.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;
using SyvaTro.AppCore.Extensions.EventTimeline.Lanes;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Trajectories;
using SkiaSharp;
using System.Collections.ObjectModel;
using SyvaTro.Api.Measures;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class LiveTrajectoryRenderer : ISkia3dRendering, IChildRendering, IDisposable
    {
        private bool _isDisposed;
        public bool DebugEnabled { get; set; }

        public int ZIndex { get; set; }

        public bool Hidden { get; set; }

        public SKPoint Center { get; set; }

        public float Scale { get; set; }

        public float AngleInRadians { get; set; }

        public event EventHandler<bool> RequestUpdate;

        /// <summary>
        /// True while the lane holds any event, finished or not; a null lane or null event list
        /// gives false instead of throwing.
        /// </summary>
        public virtual bool NeedsUpdate
        {
            get { return TimelineLane?.Events?.Any() ?? false; }
        }

        public ObservableCollection<TrajectoryRendering> LiveTrajectories { get; } = new ObservableCollection<TrajectoryRendering>();

        public ITimelineLane TimelineLane { get; set; }

        public event EventHandler<Guid> TrajectoryAnimationEndedEvent;

        public SKColor TrajectoryColor { get; set; } = SKColors.White;

        public float TrajectoryWidth { get; set; } = .05f;

        public bool AnimateBelowStartHeight { get; set; }

        /// <summary>
        /// In seconds. Every new animation event starts with this length; UpdateTotalDuration can
        /// later move its end.
        /// </summary>
        private const double MAX_TRAJECTORY_ANIMATION_DURATION = 15;

        /// <summary>
        /// With no invoker given, the lane is driven by a TimerIntervalTimelineInvoker built with
        /// 25. The three subscriptions made here are the ones Dispose detaches.
        /// </summary>
        public LiveTrajectoryRenderer(ITimelineInvoker invoker = null)
        {
            TimelineLane = new TimelineLane { Invoker = invoker ?? new TimerIntervalTimelineInvoker(25) };
            TimelineLane.EventUpdated += TimelineLaneOnEventUpdated;
            TimelineLane.EventEnded += TimelineLaneOnEventEnded;
            LiveTrajectories.CollectionChanged += LiveTrajectoriesOnCollectionChanged;
        }

        /// <summary>
        /// A known id takes the update path, which appends positions and may drop low points; only
        /// an unknown id creates a rendering and an animation.
        /// </summary>
        public virtual void AddOrUpdateLiveTrajectory(Guid trajectoryId, BallPosition[] positions)
        {
            if (LiveTrajectories.Any(x => x.Id == trajectoryId)) //Update
            {
                UpdateTrajectoryBallPositions(trajectoryId, positions, true);
            }
            else //New
            {
                AddLiveTrajectory(trajectoryId, positions);
            }
        }

        /// <summary>
        /// Only the first animation event with this RenderingId is changed, and an unknown id is
        /// ignored. For example, an event started at T with timeValue 4.2 now ends at T + 4.2 s
        /// instead of T + 15 s.
        /// </summary>
        public virtual void UpdateTotalDuration(Guid id, double timeValue)
        {
            var events = TimelineLane.Events.Where(x => x is TrajectoryAnimationTimelineEvent).Cast<TrajectoryAnimationTimelineEvent>().ToList();
            var timelineEvent = events.FirstOrDefault(x => x.RenderingId == id);
            if (timelineEvent == null)
                return;

            timelineEvent.EndTime = timelineEvent.StartTime + TimeSpan.FromSeconds(timeValue);
        }

        /// <summary>
        /// Removing one item does not raise a Reset, so the collection handler leaves the lane
        /// untouched; the matching animation event has to be removed here, after which a redraw is
        /// requested.
        /// </summary>
        public virtual void Remove(Guid id)
        {
            var trajectoryRendering = LiveTrajectories.FirstOrDefault(x => x.Id == id);
            LiveTrajectories.Remove(trajectoryRendering);

            var events = TimelineLane.Events.Where(x => x is TrajectoryAnimationTimelineEvent).Cast<TrajectoryAnimationTimelineEvent>().ToList();
            var timelineEvent = events.FirstOrDefault(x => x.RenderingId == id);
            TimelineLane.RemoveEvent(timelineEvent);

            RequestUpdateInvoker();
        }

        /// <summary>
        /// Clear raises a Reset, and the collection handler then removes every event from the lane,
        /// not only trajectory animations. The renderings are not disposed here.
        /// </summary>
        public virtual void ClearAll()
        {
            LiveTrajectories.Clear();
        }

        public virtual void RequestUpdateInvoker()
        {
            RequestUpdate?.Invoke(this, true);
        }

        public virtual void Draw(SkiaRenderer skiaRenderer)
        {
            if (DebugEnabled)
                skiaRenderer.DrawDebug(127);

            //we need to copy the trajectories, so that shadow and trajectory goes on top of all other trajectories.

            var currentTrajectories = LiveTrajectories.ToList();
            // The loops walk a copy, so a trajectory added or removed mid-draw cannot break the
            // enumeration. Width is set again each frame so a changed TrajectoryWidth reaches
            // existing renderings.
            foreach (var trajectoryRendering in currentTrajectories)
            {
                trajectoryRendering.Width = TrajectoryWidth;
                trajectoryRendering.DrawShadow(skiaRenderer);
            }

            foreach (var trajectoryRendering in currentTrajectories)
            {
                trajectoryRendering.DrawTrajectory(skiaRenderer);
            }
        }

        /// <summary>
        /// Progress is wall-clock seconds since the event's StartTime, not a 0–1 fraction. An event
        /// started 1.5 s ago yields 1.5.
        /// </summary>
        protected virtual void TimelineLaneOnEventUpdated(object sender, TimelineEventArgs e)
        {
            if (e.TimelineEvent is TrajectoryAnimationTimelineEvent animationEvent)
            {
                var progress = (DateTime.Now - animationEvent.StartTime).TotalSeconds;
                UpdateTrajectoryRenderingProgress(animationEvent.RenderingId, progress);
            }
        }

        protected virtual void TimelineLaneOnEventEnded(object sender, TimelineEventArgs e)
        {
            if (e.TimelineEvent is TrajectoryAnimationTimelineEvent animation)
            {
                TrajectoryAnimationEndedEvent?.Invoke(this, animation.RenderingId);
            }
        }

        /// <summary>
        /// Only Reset is handled; adds and single removals leave the lane alone, which is why
        /// Remove deletes the event itself.
        /// </summary>
        protected virtual void LiveTrajectoriesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var timelineEvent in TimelineLane.Events.ToList())
                {
                    TimelineLane.RemoveEvent(timelineEvent);
                }
            }
        }

        /// <summary>
        /// The rendering takes the renderer's color and width as they are at the moment it is
        /// created.
        /// </summary>
        protected virtual void AddLiveTrajectory(Guid id, BallPosition[] positions)
        {
            TrajectoryRendering trajectoryRendering = new TrajectoryRendering(positions, id)
            {
                Color = TrajectoryColor,
                Width = TrajectoryWidth
            };
            AddTrajectoryRendering(trajectoryRendering);
        }

        /// <summary>
        /// Each new rendering gets its own animation event in the lane, lasting
        /// MAX_TRAJECTORY_ANIMATION_DURATION seconds. The lane is started again on every add, then
        /// a redraw is requested.
        /// </summary>
        protected virtual void AddTrajectoryRendering(TrajectoryRendering trajectoryRendering)
        {
            LiveTrajectories.Add(trajectoryRendering);

            var animation = new TrajectoryAnimationTimelineEvent(trajectoryRendering.Id,
                TimeSpan.FromSeconds(MAX_TRAJECTORY_ANIMATION_DURATION), 1);

            TimelineLane.AddEvent(animation, true);

            TimelineLane.Start();
            RequestUpdateInvoker();
        }

        /// <summary>
        /// With AnimateBelowStartHeight off, incoming points lower than the rendering's first
        /// stored point are discarded. With a start Y of 0.8, points at Y 1.2 and 0.5 leave only
        /// 1.2. Unknown ids are ignored.
        /// </summary>
        protected virtual void UpdateTrajectoryBallPositions(Guid trajectoryId, BallPosition[] positions, bool append = true)
        {
            var trajectoryRendering = LiveTrajectories.FirstOrDefault(x => x.Id == trajectoryId);
            if (trajectoryRendering == null)
                return;

            if (!AnimateBelowStartHeight)
            {
                var startHeight = trajectoryRendering.Positions.FirstOrDefault().Position.Y;
                positions = positions.Where(x => x.Position.Y >= startHeight).ToArray();
            }

            trajectoryRendering.UpdateOrOverwritePositions(positions, append);
        }

        /// <summary>
        /// A rendering with no progress yet is made visible on its first update; after that, only
        /// the progress value changes.
        /// </summary>
        protected virtual void UpdateTrajectoryRenderingProgress(Guid id, double currentProgress)
        {
            var trajectoryRendering = LiveTrajectories.FirstOrDefault(x => x.Id == id);
            if (trajectoryRendering == null)
                return;

            if (!trajectoryRendering.CurrentProgress.HasValue)
            {
                trajectoryRendering.Hidden = false;
            }
            trajectoryRendering.CurrentProgress = currentProgress;
        }

        #region IDisposable

        /// <summary>
        /// A second call does nothing because of _isDisposed. Handlers are detached and each
        /// rendering is disposed, but the list itself is left as it is.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed) return;
            if (TimelineLane != null)
            {
                TimelineLane.EventUpdated -= TimelineLaneOnEventUpdated;
                TimelineLane.EventEnded -= TimelineLaneOnEventEnded;
            }

            if (LiveTrajectories != null)
            {
                LiveTrajectories.CollectionChanged -= LiveTrajectoriesOnCollectionChanged;
                foreach (TrajectoryRendering trajectoryRendering in LiveTrajectories)
                {
                    trajectoryRendering.Dispose();
                }
            }

            _isDisposed = true;
        }
        #endregion
    }
}
