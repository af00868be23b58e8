/*
 * Event payloads for whole-activity happenings: an activity ending with a reason, an activity
 * about to expire at a given time, and a message arriving from a player with its correlation id
 * and raw data. Each carries the trimmed activity shape plus the event id and timestamp from the
 * shared base.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity.Events
{
    using System;
    using Newtonsoft.Json.Linq;

    public class ActivityEndedEventArgs : ActivityBaseEventArgs
    {
        public ActivityEventActivity Activity { get; set; }
        public string Reason { get; set; }
    }

    public class ActivityExpiringEventArgs : ActivityBaseEventArgs
    {
        public ActivityEventActivity Activity { get; set; }
        public DateTimeOffset ExpiresAt { get; set; }
    }

    public class ActivityMessageReceivedEventArgs : ActivityBaseEventArgs
    {
        public string CorrelationId { get; set; }
        public bool PersistToEventLog { get; set; }
        // Refers to the User/Player that sent the message
        public ActivityEventPlayer Sender { get; set; }
        public ActivityEventActivity Activity { get; set; }
        
        public JToken Data { get; set; }
    }
}
