/*
 * In-process socket that never uses the network and always reports Open. Incoming messages are
 * raised directly on MessageReceived as JSON text when SendActivityMessage or SendRawMessage is
 * called. Opening emits a connection event with a new id right away, and closing raises Closed.
 * Outgoing Send discards its text.
 */
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.Api.Devices.Net.WebSockets;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public sealed class DemoWebSocket : IWebSocket
    {
        #region Implementation of IDisposable

        public void Dispose()
        {
        }

        #endregion

        #region Implementation of IWebSocket
        
        public event EventHandler Closed;
        
        public WebSocketState State => WebSocketState.Open;

        public Uri Uri { get; set; }

        public event EventHandler<string> MessageReceived;
        public event EventHandler<Exception> Error;

        public Task<bool> OpenAsync()
        {
            // MessageReceived is raised synchronously inside OpenAsync, so handlers attached after
            // opening miss the connection event.
            SendRawMessage(new WebSocketMessage {Type = "ConnectionEstablishedEvent", Payload = JToken.FromObject(new SessionWebsocketConnectedEventArgs() {ConnectionId = Guid.NewGuid().ToString()}) });
            return Task.FromResult(true);
        }

        public Task<bool> CloseAsync(bool waitForAcknowledgement = true)
        {
            // 1000 is the WebSocket code for a normal closure.
            Closed?.Invoke(this, new CloseEventArgs(1000, string.Empty));
            return Task.FromResult(true);
        }

        #endregion

        public void SendActivityMessage(ActivityMessage activityMessage)
        {
            // Serialized with Json.NET; handlers run on the caller's thread before this method
            // returns.
            MessageReceived?.Invoke(this, JToken.FromObject(activityMessage).ToString());
        }

        public void SendRawMessage(WebSocketMessage message)
        {
            MessageReceived?.Invoke(this, JToken.FromObject(message).ToString());
        }

        public Task Send(string message)
        {
            return Task.CompletedTask;
        }
    }
}
