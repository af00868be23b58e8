/*
 * Drives a Tracker through a hand-operated FakeSocket and a DeviceHandler that answers its HTTP
 * lookups. Websocket traffic is fed in as strings, and the tracker's replies are read back from
 * Sent. ConnectedTracker is the shared setup: it creates the tracker, lets the caller attach
 * handlers, starts Connect, then opens the socket and acknowledges the subscribe so Connect can
 * complete. Message tests then call Receive and check the events, which the fake raises
 * synchronously. Other tests cover the two JSON shapes of ProjectionAngles, and check that
 * SimpleServiceDiscovery's receive loops end without stray exceptions, caught through a custom
 * SynchronizationContext.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Devices;
using SyvaTro.Api.Devices.Camera.TM4;
using SyvaTro.Api.Devices.Discovery;
using SyvaTro.Api.Devices.Net.Http;
using SyvaTro.Api.Devices.Net.WebSockets;
using Xunit;

namespace SyvaTro.Tests.Devices
{
    public class TrackerMessageTests
    {
        /// <summary>
        /// Served for every path other than /api/. The tracker's SerialNumber is read from
        /// serialNumber here. FakeSocket ignores the URI it is opened with, so the webSocket
        /// address is never dialed.
        /// </summary>
        private const string Description = @"<root xmlns=""urn:schemas-upnp-org:device-1-0""><device>
            <deviceType>urn:schemas-upnp-org:device:SyvaTro:1</deviceType>
            <api>http://127.0.0.1:2869/api/</api><cameraApi>http://127.0.0.1:2869/camera/</cameraApi>
            <webSocket>ws://127.0.0.1:9/ws</webSocket><presentationURL>http://127.0.0.1:2869/</presentationURL>
            <friendlyName>Bay 1</friendlyName><serialNumber>1234</serialNumber></device></root>";

        [Theory]
        [InlineData(0)]
        [InlineData(60)]
        public async Task Connect_SubscribesToAllTopicsAndAnswersPing(int heartbeatSeconds)
        {
            // WebSocketTimeout is static. It is set just for this connect and reset to infinite
            // right after, so the value does not leak into other tests.
            Tracker.WebSocketTimeout = heartbeatSeconds == 0 ? Timeout.InfiniteTimeSpan : TimeSpan.FromSeconds(heartbeatSeconds);
            Exception error = null;
            // The Error handler goes in through the before callback so it is attached before
            // Connect runs. Any error raised while connecting is then caught too.
            var (tracker, socket) = await ConnectedTracker(t => t.Error += (s, e) => error = e);
            Tracker.WebSocketTimeout = Timeout.InfiniteTimeSpan;
            var forwarded = new List<WebSocketMessage>();
            // A Ping is expected to be answered inside the tracker, not forwarded, so this list
            // should stay empty.
            tracker.WebsocketMessage += forwarded.Add;

            socket.Receive("{\"Type\":\"Ping\"}");

            // Sent[0] is the subscribe request sent once the socket opens. It asks for the single
            // topic "ALL!".
            Assert.Equal(new[] { "ALL!" }, JObject.Parse(socket.Sent[0])["Payload"]["Topics"].ToObject<string[]>());
            // The Pong to the Ping is the last message sent, after the subscribe.
            Assert.Equal("Pong", (string)JObject.Parse(socket.Sent.Last())["Type"]);
            Assert.Empty(forwarded);
            Assert.Equal(1234, tracker.SerialNumber);
            Assert.Null(error);
        }

        [Fact]
        public async Task Messages_RaiseTheirEventsWithParsedData()
        {
            var (tracker, socket) = await ConnectedTracker();
            MeasurementEventArgs measurement = null;
            string trackerState = null;
            var live = new List<LiveTrajectoryEventArgs>();
            tracker.Measurement += (s, e) => measurement = e;
            tracker.TrackerStateChanged += (s, e) => trackerState = e;
            tracker.LiveTrajectory += (s, e) => live.Add(e);

            socket.Receive("{\"Type\":\"Measurement\",\"Id\":\"m1\",\"Payload\":{\"BallSpeed\":70.5}}");
            // The two LiveTrajectory messages show that PositionList may be a single object or an
            // array. Either way it reaches Positions as a sequence.
            socket.Receive("{\"Type\":\"LiveTrajectory\",\"Id\":\"t1\",\"Payload\":{\"PositionList\":{\"Time\":0.1,\"Position\":[1,2,3]}}}");
            socket.Receive("{\"Type\":\"LiveTrajectory\",\"Id\":\"t2\",\"Payload\":{\"PositionList\":[{\"Time\":0.1},{\"Time\":0.2}]}}");
            socket.Receive("{\"Type\":\"TrackerState\",\"Payload\":{\"TrackerState\":\"Measuring\"}}");

            Assert.Equal("m1", measurement.Id);
            // The measurement payload is passed on as raw JSON text, so the test parses it to read
            // BallSpeed.
            Assert.Equal(70.5, (double)JObject.Parse(measurement.Measurement)["BallSpeed"]);
            Assert.Equal(new[] { 1d, 2d, 3d }, live[0].Positions.Single().Position);
            Assert.Equal(new[] { 0.1, 0.2 }, live[1].Positions.Select(p => p.Time));
            Assert.Equal("Measuring", trackerState);
        }

        [Fact]
        public async Task UnreadableMessage_RaisesErrorAndDisconnects()
        {
            var (tracker, socket) = await ConnectedTracker();
            Exception error = null;
            var states = new List<ConnectionState>();
            tracker.Error += (s, e) => error = e;
            tracker.ConnectionStateChanged += (s, e) => states.Add(e);

            socket.Receive("{not json");

            Assert.NotNull(error);
            // The broken message must produce exactly one Disconnected state change and no other.
            Assert.Equal(new[] { ConnectionState.Disconnected }, states);
        }

        [Theory]
        [InlineData("{\"ProjectionAngles\":[2.5,-1.0]}")]
        [InlineData("{\"ProjectionAngles\":{\"Vertical\":2.5,\"Horizontal\":-1.0}}")]
        public void ProjectionAngles_AreReadFromArrayOrObject(string json)
        {
            // ProjectionAngles is accepted as a [vertical, horizontal] array or as a named object.
            // Both inputs must give Vertical 2.5 and Horizontal -1.0.
            var metadata = JsonConvert.DeserializeObject<ImageMetadata>(json);

            Assert.Equal(2.5, metadata.ProjectionAngles.Vertical);
            Assert.Equal(-1.0, metadata.ProjectionAngles.Horizontal);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Discovery_EndsItsReceiveLoopsQuietlyWhenTheSearchEnds(bool cancelled)
        {
            var context = new CatchingContext();
            var previous = SynchronizationContext.Current;
            // The catching context is current only while SearchAsync starts, so async void loops
            // begun inside capture it and post their continuations and failures there. The finally
            // restores the previous context, so the test's own awaits do not run on it.
            SynchronizationContext.SetSynchronizationContext(context);
            using var caller = new CancellationTokenSource();
            Task<string[]> search;
            try
            {
                // No device answers to this type, so the search finds nothing and runs until it
                // ends or is cancelled.
                search = SimpleServiceDiscovery.SearchAsync("urn:schemas-upnp-org:device:NoSuchDevice:1", caller.Token);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            if (cancelled)
            {
                caller.CancelAfter(500);
                // With cancelled set, the caller's token ends the search. The task must then fail
                // with OperationCanceledException or a subtype.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => search);
            }
            else
            {
                Assert.Empty(await search);
            }

            // The loops may still be winding down after the search task completes. This waits up
            // to 100 × 50 ms = 5 s for Running to reach zero.
            for (var i = 0; i < 100 && context.Running > 0; i++)
            {
                await Task.Delay(50);
            }

            Assert.Equal(0, context.Running);
            // Errors holds anything a posted callback threw, so an empty queue means the loops
            // ended without throwing.
            Assert.Empty(context.Errors);
        }

        /// <summary>
        /// FakeSocket raises events only to handlers already attached. So Connect has to start
        /// before Open fires and before the Acknowledge of the Subscribe arrives, or the tracker
        /// would miss both and the connecting task would not be shown to complete.
        /// </summary>
        private static async Task<(Tracker, FakeSocket)> ConnectedTracker(Action<Tracker> before = null)
        {
            var socket = new FakeSocket();
            // Tracker.Create makes its HTTP calls through DeviceHandler and gets its websocket
            // from the socket, which is its own factory.
            var tracker = (Tracker)await Tracker.Create(new HttpFactory(new DeviceHandler()), socket, "127.0.0.1", CancellationToken.None);
            before?.Invoke(tracker);
            var connecting = tracker.Connect();
            socket.Open();
            socket.Receive("{\"Type\":\"Acknowledge\",\"SubType\":\"Subscribe\"}");
            await connecting;
            return (tracker, socket);
        }

        /// <summary>
        /// Answers the device description and the api version, as a tracker does.
        /// </summary>
        private class DeviceHandler : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Only the exact path /api/ gets the version JSON. Every other request gets the
                // device description.
                var body = request.RequestUri.AbsolutePath == "/api/" ? "{\"Version\":\"2.1\"}" : Description;
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body) });
            }
        }

        /// <summary>
        /// Runs what is posted on the thread pool and keeps what it throws, as an async void
        /// method's failure is posted to the context it started on.
        /// </summary>
        private class CatchingContext : SynchronizationContext
        {
            /// <summary>
            /// A concurrent queue, because Post runs callbacks on pool threads that may fail at the
            /// same time.
            /// </summary>
            public readonly ConcurrentQueue<Exception> Errors = new ConcurrentQueue<Exception>();
            /// <summary>
            /// Counts operations started but not yet completed. An async void method calls
            /// OperationStarted on its captured context when it begins and OperationCompleted when
            /// it ends, so zero means every loop has finished.
            /// </summary>
            public int Running;

            public override void OperationStarted() => Interlocked.Increment(ref Running);

            public override void OperationCompleted() => Interlocked.Decrement(ref Running);

            public override void Post(SendOrPostCallback d, object state) => ThreadPool.QueueUserWorkItem(_ =>
            {
                // The callback's pool thread gets this context as current, so continuations inside
                // it are posted back here as well.
                SetSynchronizationContext(this);
                try
                {
                    d(state);
                }
                catch (Exception exception)
                {
                    Errors.Enqueue(exception);
                }
            });
        }

        /// <summary>
        /// A socket whose traffic the test drives by hand.
        /// </summary>
        private class FakeSocket : IWebSocketClient, IWebSocketClientFactory
        {
            public List<string> Sent { get; } = new List<string>();

            public event EventHandler Opened;
            public event EventHandler<MessageEventArgs> Message;
            /// <summary>
            /// Closed and Error accept handlers but keep none, so they are never raised.
            /// </summary>
            public event EventHandler<CloseEventArgs> Closed { add { } remove { } }
            public event EventHandler<ErrorEventArgs> Error { add { } remove { } }

            /// <summary>
            /// The socket is its own factory, and Open returns the same instance, so the tracker
            /// talks to this object whatever URI it asks for.
            /// </summary>
            public IWebSocketClient CreateClient() => this;

            public IWebSocketClient Open(Uri uri) => this;

            public void Open() => Opened?.Invoke(this, EventArgs.Empty);

            public void Receive(string json) => Message?.Invoke(this, new MessageEventArgs(json));

            public void SendMessage(string message) => Sent.Add(message);

            public void Dispose()
            {
            }
        }
    }
}
