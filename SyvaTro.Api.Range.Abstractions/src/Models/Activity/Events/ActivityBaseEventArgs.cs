namespace SyvaTro.Api.Range.Abstractions.Models.Activity.Events
{
    using System;

    /// <summary>
    /// Base class for every activity event; use EventId to drop events that arrive twice.
    /// </summary>
    public abstract class ActivityBaseEventArgs
    {
        /// <summary>
        /// This is a unique id for the event.
        /// Consumers of the API can use this to dedup the events.
        /// </summary>
        public string EventId { get; set; }

        public DateTimeOffset EventTimestamp { get; set; }
    }
}
