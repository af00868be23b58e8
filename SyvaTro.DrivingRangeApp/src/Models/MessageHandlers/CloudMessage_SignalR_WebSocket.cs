/*
 * Declares an event-args type for a newly taken shot that adds nothing to its activity base, and a
 * set of message payloads that each inherit a receiver array and a token from MessageBase.
 */
namespace SyvaTro.DrivingRangeApp.Models.MessageHandlers
{
    /// <summary>
    /// Message about new shot taken.
    /// </summary>
    public class ShotTakenEventArgs : Api.Range.Abstractions.Models.Activity.Events.ActivityBaseEventArgs
    {
    }
}

namespace SyvaTro.DrivingRangeApp.Models.Pin
{
    using System.Collections.Generic;

    /// <summary>
    /// Plain data holder; each subclass adds only its own payload fields.
    /// </summary>
    public class MessageBase
    {
        public string[] Receivers { get; set; }

        public string Token { get; set; }
    }

    public class TextMessage : MessageBase
    {
        public string Message { get; set; }
    }

    public class JoinGroupsMessage : MessageBase
    {
        public IList<string> Groups { get; set; }
    }

    public class JoinHostMessage : MessageBase
    {
        public string SessionId { get; set; }

        public string HostId { get; set; }

        public string RefreshToken { get; set; }
    }
}
