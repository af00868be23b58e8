/*
 * Payload for an EndSession event, carrying only a message text.
 */
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models
{
    [EventAttribute(EventTypes.EndSession)]
    public class EndSessionModel
    {
        public string Message { get; set; }
    }
}
