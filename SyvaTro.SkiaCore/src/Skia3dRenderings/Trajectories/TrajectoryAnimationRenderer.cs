/*
 * Animates trajectories over time by driving each rendering's CurrentProgress from events on a
 * timeline lane. Renderings are hidden when added. ReplayAnimationForTrajectoryWithId queues an
 * event for one rendering and starts the lane. Each EventUpdated callback converts the wall-clock
 * time elapsed since the event's start into seconds of progress, unhiding the rendering on its
 * first update. A collection reset removes all pending events, and NeedsUpdate stays true while
 * the lane holds any event.
 */
using System;
using System.Linq;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;
using SyvaTro.AppCore.Extensions.EventTimeline.Lanes;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Trajectories;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class TrajectoryAnimationRenderer : TrajectoryRenderer
    {
        public ITimelineLane TimelineLane { get; set; }

        public override bool NeedsUpdate => TimelineLane?.Events.Any() ?? false;

        public TrajectoryAnimationRenderer(ITimelineInvoker invoker = null)
        {
            this.TimelineLane = new TimelineLane
            {
                Invoker = invoker ?? new TimerIntervalTimelineInvoker(25)
            };

            this.TimelineLane.EventUpdated += TimelineLaneOnEventUpdated;
            TrajectoryRenderings.CollectionChanged += TrajectoryRenderingsOnCollectionChanged;
        }

        protected override void TrajectoryRenderingsOnCollectionChanged(object sender, ImmutableNotifyCollectionChangedArgs<TrajectoryRendering> e)
        {
            if (e != null && e.ChangedAction == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                // The events are copied with ToList first so that removing them does not change
                // the collection being enumerated.
                foreach (var timelineEvent in TimelineLane.Events.ToList())
                {
                    this.TimelineLane.RemoveEvent(timelineEvent);
                }
            }

            base.TrajectoryRenderingsOnCollectionChanged(sender, e);
        }

        private void TimelineLaneOnEventUpdated(object sender, TimelineEventArgs e)
        {
            if (e.TimelineEvent is TrajectoryAnimationTimelineEvent animationEvent)
            {
                // Progress is measured from the event's StartTime, which the replay method moves
                // back by the start offset. Starting at 1.5 s makes each update report 1.5 plus
                // the time since queuing.
                double newProgress = (DateTime.Now - e.TimelineEvent.StartTime).TotalSeconds;
                this.UpdateTrajectoryAnimation(animationEvent.RenderingId, newProgress);
            }
        }

        private void UpdateTrajectoryAnimation(Guid id, double currentProgress)
        {
            var trajectoryRendering = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);

            if (trajectoryRendering == null)
            {
                return;
            }

            // A null progress means the rendering has never been animated, so the first update is
            // the one that unhides it.
            if (trajectoryRendering.CurrentProgress == null)
            {
                trajectoryRendering.Hidden = false;
            }
            trajectoryRendering.CurrentProgress = currentProgress;
        }

        protected override void OnAdd(TrajectoryRendering trajectoryRendering)
        {
            if (trajectoryRendering != null)
            {
                // New renderings start hidden and appear only once an animation update reaches
                // them.
                trajectoryRendering.Hidden = true;
            }
            base.OnAdd(trajectoryRendering);
        }

        public void ReplayAnimationForTrajectoryWithId(Guid id, double startAt = 0)
        {
            var trajectoryRendering = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);

            if (trajectoryRendering == null || !trajectoryRendering.Positions.Any())
            {
                return;
            }

            // The duration is the time of the last recorded position.
            double duration = trajectoryRendering.Positions.Last().Time.Value;

            var timelineEvent = new TrajectoryAnimationTimelineEvent(trajectoryRendering.Id, TimeSpan.FromSeconds(duration));

            // An existing progress overrides the caller's startAt, so a replay continues from
            // where the rendering stands. The value is then capped at the duration, so a progress
            // of 7 with a duration of 6.2 starts at 6.2.
            if (trajectoryRendering.CurrentProgress != null)
            {
                startAt = trajectoryRendering.CurrentProgress.Value;
            }

            startAt = startAt < duration ? startAt : duration;

            // Backdating the start makes the elapsed time, and therefore the progress, begin at
            // startAt.
            timelineEvent.StartTime -= TimeSpan.FromSeconds(startAt);
            this.TimelineLane.AddEvent(timelineEvent);
            this.TimelineLane.Start();
            RequestUpdateInvoker();
        }

        public override void Draw(SkiaRenderer skiaRenderer)
        {
            if (DebugEnabled)
            {
                SkiaRendererHelper.DrawDebug(skiaRenderer, alpha: 127);
            }

            // All shadows are drawn before any trajectory, so no shadow is painted over another
            // trajectory's line.
            foreach (var trajectoryRendering in TrajectoryRenderings.Items)
            {
                trajectoryRendering.DrawShadow(skiaRenderer);
            }
            
            foreach (var trajectoryRendering in TrajectoryRenderings.Items)
            {
                trajectoryRendering.DrawTrajectory(skiaRenderer);
            }
        }
    }
}
