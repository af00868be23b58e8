/*
 * Serves a real WebSocket on a loopback HttpListener and subscribes a SessionContainer to it
 * through a ReconnectingRangeWebSocketClient. The test then checks that messages reach the
 * ISessionMessageHandler and that the client connects again after the server closes. Handler turns
 * callbacks into TaskCompletionSources, which the test awaits with timeouts so a missing message
 * fails the test instead of hanging it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using SyvaTro.Api.Range;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.Api.Range.Authentication;
using SyvaTro.Api.Range.WebSocket;
using Xunit;

namespace SyvaTro.Tests.Range
{
    public class SessionWebSocketTests
    {
        [Fact]
        public async Task SessionSocket_DeliversMeasurements_AndReconnectsWhenTheServerCloses()
        {
            // Binding to port 0 makes the OS pick a free port; the listener is stopped at once so
            // that HttpListener can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/ws/");
            server.Start();
            // The session's only link is all_notifications, pointing at the listener, so that is
            // where the subscription connects.
            var session = JsonConvert.DeserializeObject<Session>(
                "{\"SessionId\":\"s-1\",\"_links\":{\"all_notifications\":{\"href\":\"ws://127.0.0.1:" + port + "/ws/\",\"method\":\"GET\"}}}");
            // The factory lets the client build a reconnecting socket for any URI; the RangeClient
            // gets no login, while the container gets its own.
            var rangeClient = new RangeClient(NullLoggerFactory.Instance, null, "http://site.test", uri => new ReconnectingRangeWebSocketClient(NullLoggerFactory.Instance, uri));
            var handler = new Handler();
            var container = new SessionContainer(NullLoggerFactory.Instance, session, rangeClient, new TokenOnlyLogin(FakeRangeServer.Jwt("p-1"))) { SessionMessageHandler = handler };

            // Not awaited yet: the server side still has to accept, and only after that is the
            // result expected to be true.
            var opening = container.SubscribeToData();
            var first = await AcceptAsync(server);
            Assert.True(await opening);
            await SendAsync(first, "{\"Type\":\"ConnectionEstablishedEvent\",\"Payload\":{\"ConnectionId\":\"c-1\"}}");
            // The SubType becomes the message Kind, and the Time becomes ImpactTime.
            await SendAsync(first, "{\"Type\":\"Measurement\",\"SubType\":\"LaunchData\",\"Id\":\"m-1\",\"Time\":\"2024-05-01T10:00:00+00:00\",\"Payload\":{\"SessionId\":\"s-1\",\"BayId\":\"b-1\"}}");
            var stroke = await handler.Measurement.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // A normal close from the server side should make the client dial again, which the
            // second accept below waits for.
            await first.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "restart", CancellationToken.None);

            var second = await AcceptAsync(server).WaitAsync(TimeSpan.FromSeconds(10));
            await SendAsync(second, "{\"Type\":\"ConnectionEstablishedEvent\",\"Payload\":{\"ConnectionId\":\"c-2\"}}");
            // Connected completes only for c-2, so the first connection's event cannot satisfy
            // this wait.
            await handler.Connected.Task.WaitAsync(TimeSpan.FromSeconds(10));

            Assert.Equal(("LaunchData", "m-1", "s-1", "b-1"), (stroke.Kind, stroke.Id, stroke.Stroke.SessionId, stroke.Stroke.BayId));
            Assert.Equal(new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.Zero), stroke.ImpactTime);
            Assert.Equal("c-2", container.WebsocketConnectionId);
            // A reconnect is not reported to the handler as a close.
            Assert.False(handler.Closed);
        }

        private static async Task<System.Net.WebSockets.WebSocket> AcceptAsync(HttpListener server)
        {
            var context = await server.GetContextAsync();
            return (await context.AcceptWebSocketAsync(null)).WebSocket;
        }

        /// <summary>
        /// Each message goes out as a single complete text frame.
        /// </summary>
        private static Task SendAsync(System.Net.WebSockets.WebSocket socket, string message) =>
            socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None);

        /// <summary>
        /// Only the callbacks the test checks record anything; the rest are no-ops.
        /// </summary>
        private class Handler : ISessionMessageHandler
        {
            public TaskCompletionSource<StrokeMessage> Measurement { get; } = new();
            public TaskCompletionSource Connected { get; } = new();
            public bool Closed { get; private set; }

            /// <summary>
            /// TrySetResult lets any later measurements arrive without throwing.
            /// </summary>
            public void HandleMeasurement(StrokeMessage evt) => Measurement.TrySetResult(evt);
            public void HandleWebsocketConnected(SessionWebsocketConnectedEventArgs args)
            {
                if (args.ConnectionId == "c-2") Connected.TrySetResult();
            }
            public void HandleWebsocketClosed() => Closed = true;
            public void HandleLiveTrajectory(LiveTrajectoryMessage ltMsg) { }
            public void HandleDynamicBayLaunchMeasurement(DynamicBayLaunchMeasurementMessage msg) { }
            public void HandleDynamicBayFinalMeasurement(StrokeMessage msg) { }
            public void HandleSessionExpiring(SessionExpiringEventArgs args) { }
            public void HandleSessionEnded(SessionEndedEventArgs args) { }
            public void HandleWebsocketError(Exception exception) { }
        }
    }
}
