using System;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    /// <summary>
    /// A text websocket: messages arrive through MessageReceived, failures through Error and the
    /// end of the connection through Closed.
    /// </summary>
    public interface IWebSocket : IDisposable
    {
        event EventHandler<string> MessageReceived;
        event EventHandler<Exception> Error;
        event EventHandler Closed;

        WebSocketState State { get; }

        Task<bool> OpenAsync();
        Task<bool> CloseAsync(bool waitForAcknowledgement = true);
        Task Send(string message);
    }
}
