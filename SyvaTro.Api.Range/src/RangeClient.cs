/*
 * Wraps a range site's REST API and its live measurement WebSocket behind one client.
 * InitializeAsync must run first: it lets the base class load ApiInfo, whose named links every
 * request and sub-API here depends on, and then loads Site. InitializeWebSocketAsync fetches a
 * ticket holding the socket URL, opens the socket through the injected factory and can subscribe
 * to all bays. Incoming socket text is parsed and routed to the LiveTrajectory, Measurement or
 * OtherWsMessage events. The _webSocket field and IsConnected flag are shared by the connect,
 * error, close, disconnect and dispose paths.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Factories;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Apis;

namespace SyvaTro.Api.Range
{
    public class RangeClient : BaseClient, IRangeClient
    {
        /// <summary>
        /// Set only by the four-argument constructor and null otherwise, in which case every
        /// attempt to create a socket throws.
        /// </summary>
        private readonly WebSocketFactory.CreateWithUri _webSocketFactory;

        /// <summary>
        /// The one live socket, or null when none is open or it has been torn down; replaced by
        /// each InitializeWebSocketAsync call.
        /// </summary>
        private IWebSocket _webSocket;

        /// <summary>
        /// Set once by Dispose; CheckIfDisposed turns every later public call into an
        /// ObjectDisposedException.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Raised when we receive a strike Trajectory
        /// </summary>
        public event EventHandler<LiveTrajectoryMessage> LiveTrajectory;

        /// <summary>
        /// Raised when we receive a measurement
        /// </summary>
        public event EventHandler<StrokeMessage> Measurement;

        /// <summary>
        /// Raised when we receive a message from the WebSocket that doesn't have a known WebSocketType
        /// </summary>
        public event EventHandler<string> OtherWsMessage;

        /// <summary>
        /// Emitted when the client is disconnected
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Get Site details. Note that this is available only if <see cref="InitializeAsync"/> has been called.
        /// </summary>
        public Site Site { get; private set; }

        public IBayApi BayApi { get; private set; }

        public ISessionApi SessionApi { get; private set; }

        public IActivityApi ActivityApi { get; private set; }

        public IInvitationApi InvitationApi { get; private set; }

        public IConfigurationApi ConfigurationApi { get; private set; }

        public IAssetApi AssetApi { get; private set; }

        public IStrokeApi StrokeApi { get; private set; }

        public ISimulatorApi SimulatorApi { get; private set; }

        public ISiteMembershipApi SiteMembershipApi { get; private set; }

        public IRangeBookingApi BookingApi { get; private set; }

        /// <summary>
        /// Written by the connect, error, close and disconnect paths; true only after OpenAsync
        /// reported success and before any of those paths cleared it.
        /// </summary>
        public bool IsConnected { get; set; }

        public RangeClient(ILoggerFactory loggerFactory, ILogin login, string siteUrl)
            : base(loggerFactory.CreateLogger<RangeClient>(), login, siteUrl)
        {
        }

        public RangeClient(ILoggerFactory loggerFactory, ILogin login, string siteUrl, WebSocketFactory.CreateWithUri webSocketFactory)
            : this(loggerFactory, login, siteUrl)
        {
            _webSocketFactory = webSocketFactory;
        }

        public override async Task InitializeAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            // The base initialization must finish first because the sub-APIs below are built from
            // ApiInfo and the range info request reads its link from it.
            await base.InitializeAsync(cancellationToken, apiVersion).ConfigureAwait(false);
            BayApi = new BayApi(this, ApiInfo);
            SessionApi = new SessionApi(this, ApiInfo);
            ActivityApi = new ActivityApi(this, ApiInfo);
            InvitationApi = new InvitationApi(this);
            ConfigurationApi = new ConfigurationApi(this, ApiInfo);
            AssetApi = new AssetApi(this, ApiInfo);
            StrokeApi = new StrokeApi(this);
            SimulatorApi = new SimulatorApi(this, ApiInfo);
            BookingApi = new RangeBookingApi(this);

            // If this request throws, the sub-APIs above are already assigned but Site and
            // SiteMembershipApi stay null.
            Site = await GetRangeInfoAsync(cancellationToken, apiVersion).ConfigureAwait(false);
            // Created last because it needs the Site loaded just above.
            SiteMembershipApi = new SiteMembershipApi(this, ApiInfo, Site);
        }

        public async Task DisconnectAsync()
        {
            CheckIfDisposed();
            if (_webSocket != null)
            {
                // The Closed handler is removed before the deliberate close so WsOnClosed does not
                // run for it. A caller-initiated disconnect therefore raises no Disconnected event;
                // IsConnected is cleared below. Teardown happens once, below.
                _webSocket.Closed -= WsOnClosed;
            }

            if (_webSocket != null)
            {
                // The second null check still matters because only the Closed handler was detached
                // above; the socket itself is closed here.
                await _webSocket.CloseAsync(true).ConfigureAwait(false);
            }

            // Removes the remaining handlers, disposes the socket and nulls the field, so a repeat
            // call finds no socket and only clears the flag.
            TeardownWebsocket();
            IsConnected = false;
        }

        /// <summary>
        /// Initialize the websocket for the range. An internet connection needs to be available 
        /// </summary>
        /// <param name="allBays">When set to true the websocket will request measurement updates for all bays. Check for <see cref="IsConnected"/> afterwards to verify the connection is successfully established</param>
        public async Task InitializeWebSocketAsync(bool allBays = true, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            JObject liveInfo = await GetWebSocketInfoAsync(cancellationToken, apiVersion).ConfigureAwait(false);
            // Walks _links, then measurements, then href with null-conditional access, so a
            // missing level at any depth yields null instead of throwing. For example, a ticket
            // without a measurements entry ends in the exception below.
            var href = liveInfo?["_links"]?["measurements"]?["href"]?.Value<string>();

            if (href == null)
                throw new InvalidOperationException("WebSocket Url is null");

            if (_webSocket != null)
            {
                // The old socket loses its handlers before it is disposed, so closing it neither
                // raises Disconnected nor feeds messages into this client.
                TeardownWebsocket();
            }

            // The socket is stored even when opening failed, leaving _webSocket non-null while
            // IsConnected is false.
            _webSocket = await ConnectToWebSocketAsync(href).ConfigureAwait(false);

            // Subscribing is skipped when the socket did not open, so callers must check
            // IsConnected as the doc comment says.
            if (allBays && IsConnected)
            {
                try
                {
                    Log.LogDebug("Subscribing for measurements on all bays");
                    // No bay ids are passed, so params yields an empty array and the
                    // options-object branch of SubscribeToMeasurementsAsync is taken, with a null
                    // connection id.
                    await SubscribeToMeasurementsAsync(cancellationToken).ConfigureAwait(false);
                    Log.LogDebug("Subscribed for measurements");
                }
                catch (Exception e)
                {
                    Log.LogError(e, "Failed to subscribe to measurements");
                    // A failed subscription closes the socket again, so a socket that opened but
                    // could not subscribe is not left running.
                    await DisconnectAsync().ConfigureAwait(false);
                }
            }
        }

        private async Task<IWebSocket> ConnectToWebSocketAsync(string wsUrl)
        {
            Log.LogDebug("connecting to socket: {WebSocketUrl}", wsUrl);
            var ws = CreateWebsocket(wsUrl);
            // Handlers are attached before OpenAsync so that events the socket raises from the
            // moment it opens reach this client.
            ws.MessageReceived += WsOnMessageReceived;
            ws.Error += WsOnError;
            ws.Closed += WsOnClosed;

            bool connectedSuccessfully = await ws.OpenAsync().ConfigureAwait(false);
            if (connectedSuccessfully)
                Log.LogDebug("Websocket connected !");
            else
                Log.LogWarning("Could not open Websocket connection to {WebSocketUrl}", wsUrl);

            IsConnected = connectedSuccessfully;
            return ws;
        }

        public Task SendWebSocketMessage(string message)
        {
            CheckIfDisposed();
            // With no socket the message is dropped and an already-completed task is returned, so
            // callers get no error.
            return _webSocket?.Send(message) ?? Task.CompletedTask;
        }

        /// <summary>
        /// Attempts to subscribe to measurement updates.
        /// </summary>
        /// <param name="bays">Bays (play areas) is specified by id. If null or empty, subscribe to all bays.</param>
        public Task SubscribeToMeasurementsAsync(CancellationToken ct, string connectionId = null, params string[] bays)
        {
            CheckIfDisposed();
            string uri = $"{BaseUrl}api/measurements/subscribe";
            var link = new Link() { Method = "POST", Href = uri };

            // A call that passes no bays gets an empty array from params, not null, so it takes
            // the second branch; the anonymous body with an empty connectionId is sent only when
            // null is passed explicitly for bays.
            return bays == null
                ? link.PerformAsync(Login, new { action = "subscribe", connectionId = "", bayIds = bays }, ct, null)
                : link.PerformAsync(Login, new MeasurementSubscriptionOptions()
                {
                    ConnectionId = connectionId,
                    BayIds = bays
                }, ct, null);
        }

        private void WsOnError(object sender, Exception e)
        {
            // Clears the flag and raises Disconnected but leaves the socket and its handlers in
            // place; teardown happens only in the close, disconnect, re-initialize and dispose
            // paths.
            IsConnected = false;
            Log.LogWarning(e, "Socket error");
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        private void WsOnClosed(object sender, EventArgs e)
        {
            IsConnected = false;
            Log.LogDebug("Socket closed");
            // Teardown detaches this handler too, then disposes the socket and nulls the field, so
            // a later DisconnectAsync sees no socket.
            TeardownWebsocket();
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        private void WsOnMessageReceived(object sender, string message)
        {
            // Taken before deserializing, so ReceiveTime on the raised messages does not include
            // parsing time.
            var msgReceivedTime = DateTimeOffset.UtcNow;

            WebSocketMessage msg;
            try
            {
                msg = JsonConvert.DeserializeObject<WebSocketMessage>(message);
            }
            catch (Exception ex)
            {
                // An unparseable message is logged and dropped; no event is raised for it.
                Log.LogError(ex, "Could not parse Message: {Message}", message);
                return;
            }


            // Called outside the try block, so an exception thrown by an event subscriber is not
            // caught and logged here.
            OnData(msg, msgReceivedTime, message);
        }

        private void OnData(WebSocketMessage msg, DateTimeOffset receiveTime, string message)
        {
            // Type is matched by exact, case-sensitive string comparison; any other value,
            // including null, falls through to OtherWsMessage with the raw text.
            if (msg.Type == "LiveTrajectory")
            {
                var liveMessage = new LiveTrajectoryMessage()
                {
                    ReceiveTime = receiveTime,
                    RawMessage = message,
                    LiveTrajectory = msg.Payload.ToObject<LiveTrajectory>(),
                    SiteId = Site?.Id
                };

                LiveTrajectory?.Invoke(this, liveMessage);
            }
            else if (msg.Type == "Measurement")
            {
                var measurement = new StrokeMessage()
                {
                    ReceiveTime = receiveTime,
                    RawMessage = message,
                    Stroke = msg.Payload.ToObject<Stroke>(),
                    Kind = msg.SubType,
                    ImpactTime = msg.Time,
                    Id = msg.Id,
                    SiteId = Site?.Id
                };

                Measurement?.Invoke(this, measurement);
            }
            else
            {
                // Only the raw text is passed on, since the payload type is unknown.
                OtherWsMessage?.Invoke(this, message);
            }
        }

        private Task<JObject> GetWebSocketInfoAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            var link = ApiInfo.Links["measurements_ticket"];
            // The returned object is the ticket that InitializeWebSocketAsync reads the socket URL
            // from.
            return link.PerformJObjectAsync(Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        /// <summary>
        /// Gets WebSocket Subscriptions
        /// </summary>
        public Task<JObject> GetWsSubscriptionsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            var link = ApiInfo.Links["ws_subscriptions"];
            return link.PerformJObjectAsync(Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        /// <summary>
        /// Creates temporary token
        /// </summary>
        /// <param name="playerName">Optional displayable player name</param>
        public Task<TemporaryToken> CreateTemporaryTokenAsync(string playerName = null, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            var link = ApiInfo.Links["create_temp_token"];
            // Passes null where the other requests pass Login, so this request is performed
            // without the client's login; a null playerName is sent as a null property.
            return link.PerformAsync<TemporaryToken>(null, new { playerName }, cancellationToken, apiVersion);
        }

        public Task<Site> GetRangeInfoAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            var link = ApiInfo.Links["rangeinfo"];
            return link.PerformAsync<Site>(Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        public Task<SiteTime> GetRangeInfoTimeAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            var link = ApiInfo.Links["rangeinfo_time"];
            return link.PerformAsync<SiteTime>(Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
        }

        [Obsolete("Use SimulatorApi instead")]
        public Task SimulateShotAsync(SimulateShotRequest request, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            CheckIfDisposed();
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var link = ApiInfo.Links["simulate_shot"];
            return link.PerformAsync(Login, request, cancellationToken, apiVersion);
        }

        public IWebSocket CreateWebsocket(LinkObject linkObject, string key)
        {
            CheckIfDisposed();
            // Resolves the link named by key and then goes through the URL overload, so the same
            // factory check applies.
            return CreateWebsocket(linkObject.Links[key].Href);
        }

        public IWebSocket CreateWebsocket(string url)
        {
            CheckIfDisposed();
            if (_webSocketFactory == null)
                throw new InvalidOperationException("WebSocketFactory is null, cannot create WebSocket");

            // The Uri constructor throws on a malformed string before the factory is reached.
            return _webSocketFactory.Invoke(new Uri(url));
        }

        private void TeardownWebsocket()
        {
            if (_webSocket == null)
                return;

            _webSocket.Closed -= WsOnClosed;
            _webSocket.MessageReceived -= WsOnMessageReceived;
            _webSocket.Error -= WsOnError;
            _webSocket.Dispose();
            _webSocket = null;
        }

        protected override void Dispose(bool isDisposing)
        {
            // Makes repeated Dispose calls no-ops, so the sub-APIs, the socket and the base class
            // are each released once.
            if (_isDisposed)
            {
                return;
            }

            // Owned objects are disposed only on the explicit path; the references below are
            // cleared either way.
            if (isDisposing)
            {
                BayApi?.Dispose();
                SessionApi?.Dispose();
                ActivityApi?.Dispose();
                InvitationApi?.Dispose();
                ConfigurationApi?.Dispose();
                AssetApi?.Dispose();
                StrokeApi?.Dispose();
                TeardownWebsocket();
            }

            BayApi = null;
            SessionApi = null;
            ActivityApi = null;
            InvitationApi = null;
            ConfigurationApi = null;
            AssetApi = null;
            StrokeApi = null;
            _webSocket = null;
            _isDisposed = true;
            // The base class is released last, after this class has cleared all its own
            // references.
            base.Dispose(isDisposing);
        }

        private void CheckIfDisposed()
        {
            // Every public entry point starts with this guard, so use after Dispose fails fast
            // rather than touching cleared fields.
            if (_isDisposed)
            {
                throw new ObjectDisposedException(nameof(RangeClient));
            }
        }
    }
}
