namespace SyvaTro.Api.Range.Abstractions.Models.Session.Events
{
    /// <summary>
    /// Payload of "SessionExpiringEvent"; the session ends unless it is kept alive.
    /// </summary>
    public class SessionExpiringEventArgs
    {
    }
}
