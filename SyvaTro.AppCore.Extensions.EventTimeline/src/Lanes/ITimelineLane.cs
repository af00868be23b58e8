using System;
using System.Collections.Generic;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Lanes
{
    /// <summary>
    /// A set of timeline events advanced by an invoker, raising lifecycle notifications as each
    /// event starts, updates and ends.
    /// </summary>
    public interface ITimelineLane
    {
        /// <summary>Event is raised whenever an event is started.</summary>
        event EventHandler<TimelineEventArgs> EventStarted;

        /// <summary>Event is raised whenever an event is updated.</summary>
        event EventHandler<TimelineEventArgs> EventUpdated;

        /// <summary>Event is raised whenever an event is ended.</summary>
        event EventHandler<TimelineEventArgs> EventEnded;

        /// <summary>Event is raised whenever an event is added.</summary>
        event EventHandler<ITimelineEvent> EventAdded;

        /// <summary>Event is raised whenever an event is removed.</summary>
        event EventHandler<ITimelineEvent> EventRemoved;

        /// <summary>Event is raised when the lane is started.</summary>
        event EventHandler Started;

        /// <summary>Event is raised when the lane is stopped.</summary>
        event EventHandler Stopped;

        /// <summary>
        /// Gets the invoker that will be used to update this lane.
        /// For the best results, use <see cref="T:SyvaTro.AppCore.Extensions.EventTimeline.Platforms.Android.ChoreographerTimelineInvoker" /> for Android and
        /// <see cref="T:SyvaTro.AppCore.Extensions.EventTimeline.Platforms.Apple.DisplayLinkTimelineInvoker" /> for Apple platforms (iOS, tvOS etc).
        /// <para>
        /// There is also a built in invoker for .NET that does not depend on the screen refresh rate called <see cref="T:SyvaTro.AppCore.Extensions.EventTimeline.Invokers.TimerIntervalTimelineInvoker" />, but since
        /// an update is a part of the drawing pipeline, it's not possible to know exactly when it will happen, which will result is greater estimation errors.
        /// </para>
        /// </summary>
        ITimelineInvoker Invoker { get; set; }

        /// <summary>Gets a value indicating whether this <see cref="T:SyvaTro.AppCore.Extensions.EventTimeline.Lanes.TimelineLane" /> is running.</summary>
        /// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
        bool IsRunning { get; }

        /// <summary>
        /// Gets a <see cref="T:System.Collections.Generic.IReadOnlyCollection`1" /> of all the <see cref="T:SyvaTro.AppCore.Extensions.EventTimeline.Models.ITimelineEvent" /> events on the timeline.
        /// </summary>
        IReadOnlyCollection<ITimelineEvent> Events { get; }

        /// <summary>Starts evaluating the events according to the invoker.</summary>
        void Start();

        /// <summary>Stops evaluating the events.</summary>
        void Stop();

        /// <summary>
        /// Adds the event.
        /// </summary>
        /// <param name="timelineEvent">The timelineEvent.</param>
        /// <param name="allowOverlapping">
        /// if set to <c>true</c> the event will be allowed to overlap with other <see cref="T:SyvaTro.AppCore.Extensions.EventTimeline.Models.ITimelineEvent" /> on the timeline.
        /// </param>
        /// <exception cref="T:System.ArgumentNullException">StartTime is not set, or neither EndTime nor EstimatedDuration is set.</exception>
        /// <exception cref="T:System.ArgumentException"></exception>
        void AddEvent(ITimelineEvent timelineEvent, bool allowOverlapping = false);

        /// <summary>
        /// Places a <see cref="T:SyvaTro.AppCore.Extensions.EventTimeline.Models.ITimelineEvent" /> after another event, and 
        /// optionally keeps a gap between the end time of the previous event and the start time of the new one.
        /// <para>
        /// If the <paramref name="timelineEvent" /> needs to be offset in the queue because of another event that intersects,
        /// it and all the events following will be offset by a time equal to the longest event at hand.
        /// This ensures that no events after <paramref name="afterTimelineEvent" /> will overlap.
        /// </para>
        /// </summary>
        /// <param name="timelineEvent">The timelineEvent. - The event that should be offset to appear after another event.</param>
        /// <param name="afterTimelineEvent">The afterTimelineEvent. - The event that needs to complete first.</param>
        /// <param name="delayBetweenEvents">
        /// The delayBetweenEvents. -
        /// A delay between the events (independent on the wether there is a gap or not).
        /// </param>
        /// <param name="allowOverlapping">
        /// The allowOverlapping.
        /// Of <c>true</c> the event will overlap all other events.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The 'after' event  + afterTimelineEvent.Title +  was not not found (maybe it is already ended).
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">EndTime or EstimatedDuration needs to be set.</exception>
        /// <exception cref="T:System.ArgumentException">
        /// StartTime is already set, please use the normal AddEvent().
        /// </exception>
        void AddEventAfter(ITimelineEvent timelineEvent, ITimelineEvent afterTimelineEvent, TimeSpan delayBetweenEvents = default (TimeSpan), bool allowOverlapping = false);

        /// <summary>Removes the <see cref="ITimelineEvent" />.</summary>
        /// <param name="timelineEvent">The timelineEvent.</param>
        void RemoveEvent(ITimelineEvent timelineEvent);
    }
}
