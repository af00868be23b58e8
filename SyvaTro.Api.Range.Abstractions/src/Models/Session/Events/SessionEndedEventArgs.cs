/*
 * Carries the id of the session that ended and the reason given for it, both as plain strings.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Session.Events
{
    /// <summary>
    /// Payload of "SessionEndedEvent".
    /// </summary>
    public class SessionEndedEventArgs
    {
        public string SessionId { get; set; }
        public string Reason { get; set; }
    }
}
