/*
 * Payload warning that a session ends in SecondsToEnd seconds; ShutDownWhenTimesUp is off unless
 * set.
 */
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models
{
    [EventAttribute(EventTypes.SessionEnding)]
    public class SessionEndingModel
    {
        public int SecondsToEnd { get; set; }

        public string Message { get; set; }

        public bool ShutDownWhenTimesUp { get; set; } = false;
    }
}
