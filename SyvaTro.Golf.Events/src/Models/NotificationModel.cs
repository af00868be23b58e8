/*
 * Payload for a Notification event; AutoDismissDurationInSeconds is 0 unless set.
 */
using System;
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models
{
    [EventAttribute(EventTypes.Notification)]
    public class NotificationModel
    {
        public string Type { get; set; }

        public string Message { get; set; }

        public int AutoDismissDurationInSeconds { get; set; }
    }
}
