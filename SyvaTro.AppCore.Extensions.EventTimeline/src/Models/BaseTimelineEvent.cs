using System;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Models
{
    /// <summary>
    /// Base state machine for events. Start succeeds once when now reaches StartTime, End succeeds
    /// once after that when now reaches EndTime, and neither can succeed after End has returned
    /// true.
    /// </summary>
    public abstract class BaseTimelineEvent : ITimelineEvent
    {
        /// <summary>Event is raised whenever the end time is changed.</summary>
        public event EventHandler<TimelineEventEndTimeUpdatedArgs> EndTimeUpdated;
        public Guid Id { get; set; } = Guid.NewGuid();

        private DateTime _endTime;
        private string _title;

        /// <summary>
        /// Gets the smallest change of the end time that is applied; smaller changes are ignored.
        /// </summary>
        protected virtual TimeSpan EndTimeComparePrecision => TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Gets a value indicating whether debugging diagnostics are enabled.
        /// </summary>
        protected bool Debug
        {
            get { return false; }
        }

        protected BaseTimelineEvent()
        {
        }

        /// <summary>
        /// Gets or sets the title of the event (not required).
        /// </summary>
        public string Title
        {
            get => _title ?? GetType().Name;
            set => _title = value;
        }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// <para> 
        /// It's allowed to update the end time after the start time has passed. 
        /// This can be a convenience thing if you don't know exactly how long something will take. 
        /// But you should do this with caution, because it's possible to update an event to end in the past, 
        /// which will throw an <see cref="System.ArgumentException" /> the next time the <see cref="TimelineLane" /> is invoked.
        /// </para>
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndTime
        {
            get => _endTime;
            set
            {
                // Duration() makes the difference absolute, so moving the end earlier and moving
                // it later are compared alike.
                var diff = (_endTime - value).Duration();

                // Example: going from 10:00:00.000 to 10:00:00.050 differs by 50 ms, under the
                // default 100 ms, so the value is kept and no event fires.
                if (diff < EndTimeComparePrecision)
                {
                    return;
                }

                var argument = new TimelineEventEndTimeUpdatedArgs
                {
                    OldEndTime = _endTime,
                    NewEndTime = value,
                };

                // The field is set before the event is raised, so handlers already read the new
                // EndTime.
                _endTime = value;

                // The lane listens here to shift later events. Listeners can run on whichever
                // thread set the value.
                EndTimeUpdated?.Invoke(this, argument);
            }
        }

        /// <summary>
        /// If the event has been started, this will be true.
        /// </summary>
        /// <value><c>true</c> if this instance is started; otherwise, <c>false</c>.</value>
        public bool DidStart { get; protected set; }

        /// <summary>
        /// Gets or sets a value indicating whether the event has ended. This value is true if <see cref="End" /> returns true.
        /// If this event is not removed from the lane, this event will stay on the timeline, until you call <see cref="TimelineLane.RemoveEvent" />.
        /// </summary>
        /// <value><c>true</c> if the event has ended; otherwise, <c>false</c>.</value>
        public bool DidEnd { get; set; }
        
        /// <summary>
        /// Sets the estimated duration fo the event. This value is used if <see cref="EndTime" /> is not set.
        /// </summary>
        /// <value>The estimated duration.</value>
        public TimeSpan? EstimatedDuration { get; set; }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public TimeSpan Duration => EndTime - StartTime;

        /// <summary>
        /// Gets the ElapsedTime since <see cref="ITimelineEvent.Start" /> returned true.
        /// </summary>
        /// <value>The elapsedTime time since started updated.</value>
        public TimeSpan ElapsedTime { get; set; }

        /// <summary>
        /// Example: with StartTime 10:00:00, a call at 09:59:59 returns false and a call at
        /// 10:00:00 returns true. Every later call returns false.
        /// </summary>
        public virtual bool Start(DateTime now)
        {
            if (DidStart || DidEnd)
                return false;

            if (now >= StartTime)
            {
                DidStart = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ends the specified now.
        /// </summary>
        /// <returns>bool</returns>
        public virtual bool End(DateTime now)
        {
            if (!DidStart || DidEnd)
                return false;

            // The check is inclusive, so an event whose EndTime equals its StartTime can start and
            // end in the same tick.
            if (now >= EndTime)
            {
                DidEnd = true;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Updated the specified now.
        /// </summary>
        /// <param name="now">The now.</param>
        /// <returns>bool</returns>
        public abstract bool Updated(DateTime now);
        
        /// <summary>
        /// The field is written directly so that EndTimeUpdated is skipped and a shift does not set
        /// off further shifts.
        /// </summary>
        public void OffsetStartAndEndTime(TimeSpan offset)
        {
            StartTime += offset;
            _endTime += offset;
        }

        public bool Intersects(ITimelineEvent other)
        {
            // An end equal to the start is accepted. Only an end before the start throws.
            if (StartTime > EndTime || other.StartTime > other.EndTime)
                throw new ArgumentException("Invalid dates");

            // Intervals are half-open, so an event that ends exactly when another starts does not
            // intersect it.
            return (StartTime < other.EndTime && other.StartTime < EndTime);
        }
    }
}
