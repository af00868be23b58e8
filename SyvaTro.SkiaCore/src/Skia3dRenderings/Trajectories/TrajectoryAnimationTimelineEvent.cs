/*
 * Timeline event spanning one trajectory animation, with its duration scaled by the replay speed,
 * which can be ended early through a cancellation token.
 */
using System;
using System.Threading;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class TrajectoryAnimationTimelineEvent : BlockTimelineEvent
    {
        public double ReplaySpeed { get; set; }
        public CancellationToken CancellationToken { get; set; }
        public Guid RenderingId;

        /// <summary>
        /// The duration and EndTime are the estimate divided by replaySpeed, so 6 s at speed 2
        /// lasts 3 s. A speed of 0 yields an infinite value, which TimeSpan.FromSeconds rejects
        /// with an OverflowException.
        /// </summary>
        public TrajectoryAnimationTimelineEvent(Guid renderingId, TimeSpan estimatedDuration, double replaySpeed = 1.0)
            : base(TimeSpan.FromSeconds(estimatedDuration.TotalSeconds / replaySpeed))
        {
            this.RenderingId = renderingId;
            this.ReplaySpeed = replaySpeed;
            this.StartTime = DateTime.Now;
            this.EndTime = this.StartTime + TimeSpan.FromSeconds(estimatedDuration.TotalSeconds / replaySpeed);
        }

        public override bool Updated(DateTime now)
        {
            // Cancellation ends the event by pulling EndTime to now; both paths report true.
            if (CancellationToken.IsCancellationRequested)
            {
                EndTime = now;
                return true;
            }

            return true;
        }

        protected override TimeSpan EndTimeComparePrecision => TimeSpan.FromMilliseconds(40);
    }
}
