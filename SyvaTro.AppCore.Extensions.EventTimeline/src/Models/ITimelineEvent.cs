using System;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Models
{
    /// <summary>
    /// Contract for an event on a lane. Times are compared with DateTime.Now, so they are expected
    /// in local time.
    /// </summary>
    public interface ITimelineEvent
    {
        /// <summary>Event is raised whenever the end time is changed.</summary>
        event EventHandler<TimelineEventEndTimeUpdatedArgs> EndTimeUpdated;
        /* INPUT */
        /// <summary>
        /// Gets or sets the idenitifier. Only relevant if you need to access an event further between events, 
        /// but note that this value is not required to be unique to work properly
        /// </summary>
        /// <value>The identifier.</value>
        Guid Id { get; set; }
        /// <summary>
        /// Gets or sets the title of the event (not required).
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// Gets or sets the estimated duration fo the event. This value is used if <see cref="EndTime"/> is not set.
        /// </summary>
        /// <value>The estimated duration.</value>
        TimeSpan? EstimatedDuration { get; set; }
        /// <summary>
        /// Gets or sets the ElapsedTime time since <see cref="Start"/> returned true.
        /// </summary>
        /// <value>The ElapsedTime time.</value>
        TimeSpan ElapsedTime { get; set; }
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        DateTime StartTime { get; set; }
        /// <summary>
        /// Gets or sets the end time.
        /// <para> 
        /// It's allowed to update the end time after the start time has passed. 
        /// This can be a convenience thing if you don't know exactly how long something will take. 
        /// But you should do this with caution, because it's possible to update an event to end in the past, 
        /// which will throw an <see cref="ArgumentException"/> the next time the <see cref="TimelineLane"/> is invoked.
        /// </para>
        /// </summary>
        /// <value>The end time.</value>
        DateTime EndTime { get; set; }

        /* OUTPUT */
        /// <summary>
        /// Gets a value indicating whether the events <see cref="Start"/> method has returned true.
        /// </summary>
        /// <value><c>true</c> if this instance started; otherwise, <c>false</c>.</value>
        bool DidStart { get; }
        /// <summary>
        /// Gets a value indicating whether the events <see cref="End"/> method has returned true.
        /// This value can be used to inspect whether the event has ended, in other events that occur after, by looping through 
        /// the <see cref="TimelineLane.Events"/> of the <see cref="TimelineLane"/>.
        /// </summary>
        bool DidEnd { get; }
        /// <summary>
        /// Gets the duration, basically <see cref="EndTime"/> - <see cref="StartTime"/>.
        /// </summary>
        /// <value>The duration.</value>
        TimeSpan Duration { get; }

        /* INTERNAL */
        bool Start(DateTime now);
        /// <summary>
        /// Returns true only once, on the first tick at or after EndTime once the event has
        /// started.
        /// </summary>
        bool End(DateTime now);
        /// <summary>
        /// Called on every update, by all lanes that have the event added.
        /// </summary>
        bool Updated(DateTime now);

        /// <summary>
        /// Moves both times by the same amount without raising EndTimeUpdated, so lane shifts do
        /// not cascade.
        /// </summary>
        void OffsetStartAndEndTime(TimeSpan offset);

        /// <summary>
        /// Intervals are treated as half-open, so events that only touch at an edge do not
        /// intersect.
        /// </summary>
        bool Intersects(ITimelineEvent other);
    }
}
