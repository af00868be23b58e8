namespace SyvaTro.Api.Range.Abstractions.Models.Session.Events
{
    /// <summary>
    /// Payload of "ConnectionEstablishedEvent"; the id is needed to subscribe this connection.
    /// </summary>
    public class SessionWebsocketConnectedEventArgs
    {
        public string ConnectionId { get; set; }
    }
}
