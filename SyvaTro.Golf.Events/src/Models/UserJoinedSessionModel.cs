/*
 * Payload for a UserJoinedSession event, naming user and session and carrying Token and
 * RefreshToken strings.
 */
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models
{
    [EventAttribute(EventTypes.UserJoinedSession)]
    public class UserJoinedSessionModel
    {
        public string UserId { get; set; }

        public string SessionId { get; set; }

        public string Token { get; set; }

        public string RefreshToken { get; set; }
    }
}
