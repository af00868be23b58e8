/*
 * Keeps a locked list of timeline events and, on each tick of an attached invoker, checks them
 * against the current clock to raise start, update and end notifications and drop finished events.
 * Adding checks the times, derives a missing end from the estimated duration and rejects overlaps
 * unless they are allowed. AddEventAfter places an event behind another and pushes later unstarted
 * events back by the same span. The lane also follows each added event's end-time changes and
 * shifts later unstarted events whenever an end moves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;

namespace SyvaTro.AppCore.Extensions.EventTimeline.Lanes
{
    public class TimelineLane : ITimelineLane
    {
        /// <summary>
        /// Only read or changed while holding _lock, because ticks, add and remove calls, and
        /// end-time handlers can arrive on different threads.
        /// </summary>
        private readonly List<ITimelineEvent> _events;
        /// <summary>
        /// Monitor locks are re-entrant, so AddEventAfter can call AddEvent and OffsetEvents, and
        /// OnInvoked can call RemoveEvent, on the same thread without deadlocking.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Gets the invoker that calls the <see cref="OnInvoked"/> method.
        /// ChoreographerTimelineInvoker (Android) , DisplayLinkTimelineInvoker (iOS) or TimerIntervalTimelineInvoker (.NET Standard).
        /// </summary>
        private ITimelineInvoker _invoker;

        private readonly ILogger _logger;

        public IReadOnlyCollection<ITimelineEvent> Events
        {
            get
            {
                lock (_lock)
                {
                    // Returns a copy, so callers can enumerate it while the tick loop adds or
                    // removes events.
                    return new ReadOnlyCollection<ITimelineEvent>(_events.ToArray());
                }
            }
        }

        public event EventHandler<TimelineEventArgs> EventStarted;
        public event EventHandler<TimelineEventArgs> EventUpdated;
        public event EventHandler<TimelineEventArgs> EventEnded;
        public event EventHandler<ITimelineEvent> EventAdded;
        public event EventHandler<ITimelineEvent> EventRemoved;

        public event EventHandler Started;
        public event EventHandler Stopped;

        public ITimelineInvoker Invoker
        {
            get => _invoker;
            // Swapping invokers moves the tick subscription but neither starts nor stops either
            // invoker.
            set
            {
                if (_invoker != null)
                {
                    _invoker.Invoked -= OnInvoked;
                }

                _invoker = value;

                if (_invoker != null)
                {
                    _invoker.Invoked += OnInvoked;
                }
            }
        }

        public bool IsRunning => Invoker?.IsRunning ?? false;

        public TimelineLane(ILoggerFactory loggerFactory) : this(loggerFactory.CreateLogger<TimelineLane>())
        {
        }

        public TimelineLane(ILogger logger)
        {
            _logger = logger;
            _events = new List<ITimelineEvent>();
        }

        public TimelineLane()
        {
            _events = new List<ITimelineEvent>();
        }

        public void Start()
        {
            lock (_lock)
            {
                if (Invoker == null)
                {
                    // Ticks are the only thing that starts, updates or ends events, so a lane
                    // without an invoker cannot run.
                    throw new ArgumentNullException("You need to set an invoker for the timeline to start. The simplest implementation is TimeIntervalInvoker. If you need to sync with the GPU use ChoreographerTimelineInvoker for Android and DisplayLinkTimelineInvoker for iOS.");
                }

                Invoker.Start();

                Started?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                // Stop works without an invoker and still raises Stopped.
                Invoker?.Stop();

                Stopped?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddEvent(ITimelineEvent timelineEvent, bool allowOverlapping = false)
        {
            lock (_lock)
            {
                if (timelineEvent.StartTime == default(DateTime))
                {
                    throw new ArgumentNullException("StartTime needs to be set.");
                }

                if (timelineEvent.EndTime == default(DateTime))
                {
                    if (timelineEvent.EstimatedDuration == null)
                    {
                        throw new ArgumentNullException("EndTime or EstimatedDuration needs to be set.");
                    }

                    // Example: StartTime 10:00:00 with EstimatedDuration 5 s gives EndTime
                    // 10:00:05. The lane has not subscribed to EndTimeUpdated yet, so this
                    // assignment shifts no other events.
                    timelineEvent.EndTime = timelineEvent.StartTime + timelineEvent.EstimatedDuration.Value;
                }

                // Equal start and end times are accepted, giving a zero-length event.
                if (timelineEvent.StartTime > timelineEvent.EndTime)
                {
                    throw new ArgumentException($"Invalid dates on {timelineEvent.Title}, StartTime ({timelineEvent.StartTime}) needs to be before EndTime ({timelineEvent.EndTime})");
                }

                // Checked before subscribing and adding, so a rejected event leaves the lane
                // unchanged.
                ThrowIfIntersecting(timelineEvent, allowOverlapping);

                // From here on, any end-time change on this event shifts later unstarted events;
                // RemoveEvent detaches this handler again.
                timelineEvent.EndTimeUpdated += OnTimelineEventOnEndTimeUpdated;

                _events.Add(timelineEvent);

                EventAdded?.Invoke(this, timelineEvent);
            }
        }

        /// <summary>
        /// Example: the anchor ends at 10:00:10, the delay is 2 s and EstimatedDuration is 5 s. The
        /// new event gets 10:00:12 to 10:00:17 and offset is 7 s, so an unstarted event at 10:00:12
        /// moves to 10:00:19.
        /// </summary>
        public void AddEventAfter(
            ITimelineEvent timelineEvent,
            ITimelineEvent afterTimelineEvent,
            TimeSpan delayBetweenEvents = default,
            bool allowOverlapping = false)
        {
            lock (_lock)
            {
                // The anchor must still be in the lane; events are removed once they end, so an
                // ended anchor is rejected.
                if (!_events.Contains(afterTimelineEvent))
                    throw new ArgumentOutOfRangeException("The 'after' event " + afterTimelineEvent.Title + " was not not found (maybe it is already ended).");

                if (timelineEvent.EndTime == default(DateTime))
                {
                    if (timelineEvent.EstimatedDuration == null)
                    {
                        throw new ArgumentNullException("EndTime or EstimatedDuration needs to be set.");
                    }
                }

                if (timelineEvent.StartTime != default(DateTime))
                    throw new ArgumentException("StartTime is already set, please use the normal AddEvent().");

                // set the two times to reset if anything goes wrong
                var prevStartTime = timelineEvent.StartTime;
                // Kept so the catch block can return the event to exactly the state the caller
                // passed in.
                var prevEndTime = timelineEvent.EndTime;

                timelineEvent.StartTime = afterTimelineEvent.EndTime + delayBetweenEvents;

                if (timelineEvent.EndTime == default(DateTime))
                {
                    if (timelineEvent.EstimatedDuration != null)
                    {
                        // A caller-set EndTime is kept as it is; if the derived start lands after
                        // it, AddEvent rejects the event and the catch rolls back.
                        timelineEvent.EndTime = timelineEvent.StartTime + timelineEvent.EstimatedDuration.Value;
                    }
                }

                var offset = TimeSpan.Zero;
                // Stays empty when overlapping is allowed, so the rollback loop has nothing to
                // undo.
                var shiftedEvents = new ITimelineEvent[0];

                // OffsetStartAndEndTime in BaseTimelineEvent writes the end field directly without
                // raising EndTimeUpdated, so the shift does not cascade through the end-time
                // handler. The new event is not in the list yet, so it is not shifted itself.
                if (!allowOverlapping)
                {
                    // get the difference between the end times
                    offset = timelineEvent.EndTime - afterTimelineEvent.EndTime;

                    // The shift happens before AddEvent and is rolled back when AddEvent
                    // throws.
                    shiftedEvents = OffsetEvents(afterTimelineEvent.EndTime, offset);
                }

                // AddEvent still checks for overlap after the shift, so a clash with an already
                // running event, which is never shifted, still throws.
                try
                {
                    AddEvent(timelineEvent, allowOverlapping);
                }
                catch (ArgumentException)
                {
                    // ArgumentNullException derives from ArgumentException, so every validation
                    // failure in AddEvent lands here; moving by -offset undoes the shift on
                    // exactly the events moved above.
                    foreach (var shifted in shiftedEvents)
                    {
                        shifted.OffsetStartAndEndTime(-offset);
                    }

                    // Restoring EndTime through its setter may raise EndTimeUpdated, but the lane
                    // subscribes only on a successful add, so nothing else moves.
                    timelineEvent.StartTime = prevStartTime;
                    timelineEvent.EndTime = prevEndTime;
                    throw;
                }
            }
        }

        public void RemoveEvent(ITimelineEvent timelineEvent)
        {
            lock (_lock)
            {
                // Unknown events are ignored, so OnInvoked can still call this for an event that
                // an EventEnded handler has already removed.
                if (!_events.Contains(timelineEvent))
                {
                    return;
                }

                // Detaching first means later end-time changes on a removed event no longer move
                // the lane's events.
                timelineEvent.EndTimeUpdated -= OnTimelineEventOnEndTimeUpdated;

                _events.Remove(timelineEvent);

                EventRemoved?.Invoke(this, timelineEvent);
            }
        }

        /// <summary>
        /// Example: an end moves from 10:00:05 to 10:00:08, so offset is 3 s and an unstarted event
        /// at 10:00:05 moves to 10:00:08; a shorter end gives a negative offset and pulls such
        /// events earlier. In BaseTimelineEvent, changes under 100 ms never reach this handler.
        /// </summary>
        private void OnTimelineEventOnEndTimeUpdated(object sender, TimelineEventEndTimeUpdatedArgs args)
        {
            // the end time was updated (we don't know why or by who), so all events that haven't started yet
            // and start after the old end time are moved by the same amount.

            var offset = args.NewEndTime - args.OldEndTime;
            OffsetEvents(args.OldEndTime, offset);
        }

        /// <summary>
        /// Running and finished events keep their times. The returned array lets AddEventAfter undo
        /// exactly these shifts.
        /// </summary>
        private ITimelineEvent[] OffsetEvents(DateTime withStartTimeAfterOrEqual, TimeSpan offset)
        {
            // Takes the lock itself because the end-time handler runs on whatever thread set
            // EndTime.
            lock (_lock)
            {
                // get all the events that haven't started yet, but will start after this event should end
                var events = _events
                    .Where(e => !e.DidStart && e.StartTime >= withStartTimeAfterOrEqual)
                    .ToArray();

                foreach (var e in events)
                {
                    e.OffsetStartAndEndTime(offset);
                }

                return events;
            }
        }

        private void OnInvoked(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // Read once, so every event in this tick is judged against the same instant.
                var now = DateTime.Now;

                // Iterates a copy because RemoveEvent below changes _events during the loop.
                foreach (var timelineEvent in _events.ToArray())
                {
                    // In BaseTimelineEvent, Start and End return true only on the transition, so
                    // each notification is raised once per event.
                    if (timelineEvent.Start(now))
                    {
                        // Handlers run inside the lock on the invoker's thread; they may call back
                        // into the lane there, while other threads wait until the tick ends.
                        EventStarted?.Invoke(this, new TimelineEventArgs(timelineEvent));
                    }

                    if (!timelineEvent.DidStart)
                    {
                        continue;
                    }

                    // ElapsedTime advances only on ticks where Updated returns true;
                    // ActionTimelineEvent always returns false.
                    if (timelineEvent.Updated(now))
                    {
                        timelineEvent.ElapsedTime = now - timelineEvent.StartTime;

                        EventUpdated?.Invoke(this, new TimelineEventArgs(timelineEvent));
                    }

                    // An event whose start and end have both passed, for example after a late
                    // Start, raises EventStarted and EventEnded in the same tick.
                    if (timelineEvent.End(now))
                    {
                        EventEnded?.Invoke(this, new TimelineEventArgs(timelineEvent));

                        RemoveEvent(timelineEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Runs under the caller's lock. BaseTimelineEvent.Intersects uses strict comparisons, so
        /// back-to-back events such as 10:00:00–10:00:05 and 10:00:05–10:00:10 do not count as
        /// overlapping.
        /// </summary>
        private void ThrowIfIntersecting(ITimelineEvent timelineEvent, bool allowOverlapping)
        {
            if (allowOverlapping)
                return;

            var firstEventIntersects = _events.FirstOrDefault(e =>
            {
                return e != timelineEvent && e.Intersects(timelineEvent);
            });

            if (firstEventIntersects != null)
            {
                throw new ArgumentException($"{timelineEvent.Title} overlaps with {firstEventIntersects.Title}, if it's intentionally, set the 'allowOverlapping' parameter to true.");
            }
        }
    }
}
