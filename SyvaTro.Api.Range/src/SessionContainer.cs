/*
 * Wraps one range session for one logged-in player. REST calls are forwarded to the range client's
 * session and stroke APIs along with the held Session and Login. A single notifications websocket,
 * opened by SubscribeToData, pushes JSON messages that are parsed and dispatched to the three
 * handler properties. The connection id carried by ConnectionEstablishedEvent is stored, and the
 * dynamic bay subscribe and unsubscribe calls require it, so they only work after SubscribeToData
 * and that event. DisconnectAsync and Dispose both detach and dispose the socket and clear the id.
 * After Dispose, the methods that call CheckIfDisposed throw.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range
{
    public class SessionContainer : ISessionContainer
    {
        private readonly ILogger _logger;
        private readonly IRangeClient _rangeClient;
        private bool _isDisposed;
        /// <summary>
        /// Null until SubscribeToData creates the socket, and reset to null by TeardownWebsocket or
        /// Dispose; a non-null value blocks a second SubscribeToData.
        /// </summary>
        private IWebSocket _webSocket;
        public Abstractions.Models.Session.Session Session { get; }

        private Abstractions.Authentication.ILogin _login;

        public Abstractions.Authentication.ILogin Login
        {
            get => _login;
            set {
                // Interfaces cannot overload ==, so this is a reference check; assigning the same
                // login again skips re-reading the token.
                if (_login == value) {
                    return;
                }
                _login = value;
                // PlayerId is kept in step with the current login by re-reading the token's Sub
                // claim on every change of login.
                PlayerId = _login.GetTokenPayload().Payload.Sub;
            }
        }

        public string PlayerId { get; private set; }
        public string WebsocketConnectionId { get; private set; }

        public ISessionMessageHandler SessionMessageHandler { get; set; }
        public IActivityMessageHandler ActivityMessageHandler { get; set; }
        public IActivityRawMessageHandler ActivityRawMessageHandler { get; set; }

        public List<Activity> Activities { get; set; }

        public SessionContainer(ILoggerFactory loggerFactory, Abstractions.Models.Session.Session session,
            IRangeClient rangeClient, ILogin login)
        {
            // Validation runs before any field is set, so a null argument throws
            // ArgumentNullException without leaving a partly built instance.
            ValidateArguments(loggerFactory, session, rangeClient, login);
            _logger = loggerFactory.CreateLogger<SessionContainer>();
            _rangeClient = rangeClient;
            Session = session;
            _login = login;
            PlayerId = _login.GetTokenPayload().Payload.Sub;
        }

        public Task EndSessionAsync(CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            // Each REST wrapper first checks disposal and then returns the client task directly,
            // so errors surface when the caller awaits it.
            return _rangeClient.SessionApi.EndSessionAsync(Session, Login, cancellationToken, apiVersion);
        }


        public Task KeepAliveAsync(CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            return _rangeClient.SessionApi.KeepAliveAsync(Session, Login, cancellationToken, apiVersion);
        }

        [Obsolete("Use SetTarget on Activity")]
        public Task SetTargetAsync(Target target, CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            // This call and SetClubAsync pass only the session, without Login, unlike most other
            // session calls here.
            return _rangeClient.SessionApi.SetTargetAsync(Session, target, cancellationToken, apiVersion);
        }

        [Obsolete("Use SetClubs on Activity")]
        public Task SetClubAsync(Club club, CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            return _rangeClient.SessionApi.SetClubAsync(Session, club, cancellationToken, apiVersion);
        }

        public Task<List<Stroke>> GetStrokesAsync(bool fullMeasurements,
            CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            return _rangeClient.StrokeApi.GetStrokesAsync(Session, fullMeasurements, cancellationToken, apiVersion);
        }

        public Task DeleteStrokeAsync(Guid strokeId, CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            return _rangeClient.StrokeApi.DeleteStrokeAsync(Session, strokeId, cancellationToken, apiVersion);
        }
    
        public Task<string> PostTicket(CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            return _rangeClient.SessionApi.PostTicket(Session, Login, cancellationToken, apiVersion);
        }

        public Task<Activity> CreateActivityAsync(string activityKind, string activityType, string description,
            CancellationToken cancellationToken = default(CancellationToken),
            string apiVersion = "1.0")
        {
            CheckIfDisposed();
            return _rangeClient.SessionApi.CreateActivityAsync(Session, activityKind, activityType, description, Login,
                cancellationToken, apiVersion);
        }

        public Task<List<Invitation>> GetIncomingInvitationsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion="1.0")
        {
            CheckIfDisposed();
            return _rangeClient.SessionApi.GetIncomingInvitationsAsync(Session, Login, cancellationToken, apiVersion);
        }

        public Task<List<Invitation>> GetOutgoingInvitationsAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion="1.0")
        {
            CheckIfDisposed();
            return _rangeClient.SessionApi.GetOutgoingInvitationsAsync(Session, Login, cancellationToken, apiVersion);
        }

        [Obsolete("use SubscribeToDynamicBayMeasurements")]
        public async Task SubscribeToDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default(CancellationToken), string apiVersion="1.0")
        {
            CheckIfDisposed();
            // Without a socket there can be no connection id, so the call logs and returns without
            // contacting the server.
            if (_webSocket == null)
            {
                _logger.LogInformation("Can not subscribe to DynamicBayLaunchMeasurements because there is no websocket connection");
                return;
            }

            // The connection id only arrives with ConnectionEstablishedEvent after the socket
            // opens. Subscribing between OpenAsync and that event waits up to 5 s for it, then lands here.
            for (var wait = 0; wait < 100 && string.IsNullOrWhiteSpace(WebsocketConnectionId); wait++)
            {
                await Task.Delay(50, cancellationToken).ConfigureAwait(false);
            }

            if (string.IsNullOrWhiteSpace(WebsocketConnectionId))
            {
                _logger.LogCritical("Can not subscribe to DynamicBayLaunchMeasurements because there is no WebsocketConnectionId, but there is an open websocket");
                return;
            }
            await _rangeClient.SessionApi.SubscribeToDynamicBayLaunchMeasurements(Session, WebsocketConnectionId, Login, cancellationToken, apiVersion).ConfigureAwait(false);
        }

        public Task SubscribeToDynamicBayMeasurements(CancellationToken cancellationToken = default(CancellationToken), string apiVersion="1.0")
        {
            CheckIfDisposed();
            // Unlike the obsolete launch variant, this does not wait for the connection id.
            // Calling it right after SubscribeToData, before ConnectionEstablishedEvent arrives,
            // logs a critical message and sends nothing.
            if (_webSocket == null)
            {
                _logger.LogInformation("Can not subscribe to DynamicBayMeasurements because there is no websocket connection");
                return Task.CompletedTask;
            }

            if (string.IsNullOrWhiteSpace(WebsocketConnectionId))
            {
                _logger.LogCritical("Can not subscribe to DynamicBayMeasurements because there is no WebsocketConnectionId, but there is an open websocket");
                return Task.CompletedTask;
            }
            return _rangeClient.SessionApi.SubscribeToDynamicBayMeasurements(Session, WebsocketConnectionId, Login, cancellationToken, apiVersion);
        }

        [Obsolete("use UnsubscribeFromDynamicBayMeasurements")]
        public Task UnsubscribeFromDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default(CancellationToken), string apiVersion="1.0")
        {
            CheckIfDisposed();
            // Unsubscribing needs only the connection id, not a live socket. Once DisconnectAsync
            // has run, the id from the old connection is cleared and nothing is sent.
            if (string.IsNullOrWhiteSpace(WebsocketConnectionId))
            {
                _logger.LogCritical("Can not unsubscribe from DynamicBayLaunchMeasurements because there is no WebsocketConnectionId");
                return Task.CompletedTask;
            }
            return _rangeClient.SessionApi.UnsubscribeFromDynamicBayLaunchMeasurements(Session, WebsocketConnectionId, Login, cancellationToken, apiVersion);
        }

        public Task UnsubscribeFromDynamicBayMeasurements(CancellationToken cancellationToken = default(CancellationToken), string apiVersion="1.0")
        {
            CheckIfDisposed();
            // As with the launch variant, a cleared or never-received connection id makes this a
            // logged no-op that returns a completed task.
            if (string.IsNullOrWhiteSpace(WebsocketConnectionId))
            {
                _logger.LogCritical("Can not unsubscribe from DynamicBayMeasurements because there is no WebsocketConnectionId");
                return Task.CompletedTask;
            }
            return _rangeClient.SessionApi.UnsubscribeFromDynamicBayMeasurements(Session, WebsocketConnectionId, Login, cancellationToken, apiVersion);
        }

        public async Task<bool> SubscribeToData()
        {
            CheckIfDisposed();
            // Returns false when a socket already exists, so a second call never opens a parallel
            // connection.
            if (_webSocket != null)
            {
                return false;
            }

            _webSocket = _rangeClient.CreateWebsocket(Session, "all_notifications");
            
            // The handlers are attached before OpenAsync so that a ConnectionEstablishedEvent
            // arriving during the open is not missed.
            _webSocket.MessageReceived += WsOnMessageReceived;
            _webSocket.Closed += WsOnClosed;
            _webSocket.Error += WsOnError;
            try
            {
                var didOpen = await _webSocket.OpenAsync().ConfigureAwait(false);
                _logger.LogDebug("Session Ws did open? {DidOpen}", didOpen);

                if (!didOpen)
                {
                    // A socket that fails to open stays assigned with its handlers attached, so
                    // later SubscribeToData calls also return false until DisconnectAsync or
                    // Dispose clears it.
                    return false;
                }

            }
            catch (Exception)
            {
                // On an exception, the half-built socket is detached and disposed before
                // rethrowing, leaving _webSocket null so a retry can create a new one.
                TeardownWebsocket();
                throw;
            }

            return true;
        }

        private void WsOnError(object sender, Exception e)
        {
            _logger.LogWarning("Session WS Error");
            SessionMessageHandler?.HandleWebsocketError(e);
        }

        private void WsOnClosed(object sender, EventArgs e)
        {
            _logger.LogWarning("Session WS Closed");
            SessionMessageHandler?.HandleWebsocketClosed();
        }

        private void WsOnMessageReceived(object sender, string message)
        {
            // The time is captured before parsing, so it reflects arrival rather than the time
            // after deserialization.
            var receiveTime = DateTimeOffset.UtcNow;
            try {
                // Parsing and the whole synchronous dispatch to handlers run inside this try, so
                // an exception thrown by any handler is logged here instead of reaching the
                // socket.
                var msg = JsonConvert.DeserializeObject<WebSocketMessage>(message);
                OnData(msg, receiveTime, message);
            }

            catch (Exception e) {
                _logger.LogError(e, "Could not parse Message {Message}", message);
            }
        }

        private void OnData(WebSocketMessage msg, DateTimeOffset receiveTime, string message)
        {
            switch (msg.Type) {
                case "ConnectionEstablishedEvent":
                    var connectedEventArgs = msg.Payload.ToObject<SessionWebsocketConnectedEventArgs>();
                    // This id is what the dynamic bay subscribe and unsubscribe calls wait for or
                    // require; a null payload leaves it null.
                    WebsocketConnectionId = connectedEventArgs?.ConnectionId;
                    SessionMessageHandler?.HandleWebsocketConnected(connectedEventArgs);
                    break;
                case "LiveTrajectory":
                    OnLiveTrajectory(msg, receiveTime, message);
                    break;
                case "Measurement":
                    OnMeasurement(msg, receiveTime, message);
                    break;
                case "DynamicBayLaunchMeasurementEvent":
                    OnDynamicBayLaunchMeasurement(msg, receiveTime, message);
                    break;
                case "DynamicBayFinalMeasurementEvent":
                    OnDynamicBayFinalMeasurement(msg, receiveTime, message);
                    break;
                case "SessionEndedEvent":
                    SessionMessageHandler?.HandleSessionEnded(msg.Payload.ToObject<SessionEndedEventArgs>());
                    break;
                case "SessionExpiringEvent":
                    SessionMessageHandler?.HandleSessionExpiring(msg.Payload.ToObject<SessionExpiringEventArgs>());
                    break;
                default: // ACTIVITIES!
                    // Any type not matched above reaches the raw handler with its untouched
                    // payload first. Typed parsing only happens when ActivityMessageHandler is
                    // set, which avoids deserializing payloads nobody consumes.
                    ActivityRawMessageHandler?.Handle(msg.Type, msg.Payload);
                    if (ActivityMessageHandler != null)
                    {
                        ParseActivityMessage(msg.Type, msg);
                    }
                    break;
            }
        }

        // ReSharper disable once CyclomaticComplexity
        private void ParseActivityMessage(string type, WebSocketMessage msg)
        {
            // Types not listed here are silently dropped for the typed handler, although the raw
            // handler has already seen them.
            switch (type)
            {
                case "InvitationReceivedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<InvitationReceivedEventArgs>());
                    break;
                case "InvitationWithdrawnEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<InvitationWithdrawnEventArgs>());
                    break;
                case "InvitationDeclinedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<InvitationDeclinedEventArgs>());
                    break;
                case "PlayerJoinedActivityEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<PlayerJoinedActivityEventArgs>());
                    break;
                case "PlayerLeftActivityEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<PlayerLeftActivityEventArgs>());
                    break;
                case "BayActivityStartedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<BayActivityStartedEventArgs>());
                    break;
                case "BayActivityEndedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<BayActivityEndedEventArgs>());
                    break;
                case "PlayerBayChangedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<PlayerBayChangedEventArgs>());
                    break;
                case "PlayerClubChangedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<PlayerClubChangedEventArgs>());
                    break;
                case "CurrentBayPlayerChangedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<CurrentBayPlayerChangedEventArgs>());
                    break;
                case "ActivityExpiringEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<ActivityExpiringEventArgs>());
                    break;
                case "ActivityEndedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<ActivityEndedEventArgs>());
                    break;
                case "ActivityMessageReceivedEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<ActivityMessageReceivedEventArgs>());
                    break;
                case "SafetyBorderAlertTriggeredEvent":
                    ActivityMessageHandler?.Handle(msg.Payload.ToObject<SafetyBorderAlertEventArgs>());
                    break;
            }
        }

        private void OnMeasurement(WebSocketMessage msg, DateTimeOffset receiveTime, string message) {
            // Kind, ImpactTime and Id come from the message envelope, not the payload;
            // OnDynamicBayFinalMeasurement builds the same message type but leaves these three at
            // their defaults.
            var e = new StrokeMessage() {
                ReceiveTime = receiveTime,
                RawMessage = message,
                Stroke = msg.Payload.ToObject<Stroke>(),
                Kind = msg.SubType,
                ImpactTime = msg.Time,
                Id = msg.Id
            };
            SessionMessageHandler?.HandleMeasurement(e);
        }

        private void OnDynamicBayLaunchMeasurement(WebSocketMessage msg, DateTimeOffset receiveTime, string message) {
            var e = new DynamicBayLaunchMeasurementMessage() {
                ReceiveTime = receiveTime,
                RawMessage = message,
                LaunchMeasurement = msg.Payload.ToObject<DynamicBayLaunchMeasurement>()
            };
            SessionMessageHandler?.HandleDynamicBayLaunchMeasurement(e);
        }
        private void OnDynamicBayFinalMeasurement(WebSocketMessage msg, DateTimeOffset receiveTime, string message)
        {
            var e = new StrokeMessage()
            {
                ReceiveTime = receiveTime,
                RawMessage = message,
                Stroke = msg.Payload.ToObject<Stroke>()
            };
            SessionMessageHandler?.HandleDynamicBayFinalMeasurement(e);
        }
        private void OnLiveTrajectory(WebSocketMessage msg, DateTimeOffset receiveTime, string message) {
            var e = new LiveTrajectoryMessage() {
                ReceiveTime = receiveTime,
                RawMessage = message,
                LiveTrajectory = msg.Payload.ToObject<LiveTrajectory>()
            };
            SessionMessageHandler?.HandleLiveTrajectory(e);
        }
        public async Task<bool> DisconnectAsync()
        {
            CheckIfDisposed();
            if (_webSocket == null) {
                return false;
            }
            // The handlers are detached before closing so that the Closed event caused by this
            // intentional close does not reach HandleWebsocketClosed.
            _webSocket.Closed -= WsOnClosed;
            _webSocket.MessageReceived -= WsOnMessageReceived;
            _webSocket.Error -= WsOnError;
            var result = false;
            try {
                result = await _webSocket.CloseAsync(true).ConfigureAwait(false);
            }
            catch (Exception e) {
                _logger.LogCritical(e, "Could not close notifications websocket");
                // The second attempt with false, logged as a force-close, only runs if the socket
                // still reports Open after the first close threw. If both attempts fail, result
                // stays false.
                if (_webSocket.State == WebSocketState.Open) {
                    try {
                        result = await _webSocket.CloseAsync(false).ConfigureAwait(false);
                    }
                    catch (Exception e2) {
                        _logger.LogCritical(e2, "Could not force-close notifications websocket");
                    }
                }
            }

            try
            {
                // The socket is always disposed and the connection id cleared here, even when
                // closing failed, so a later SubscribeToData starts fresh.
                TeardownWebsocket();
            }
            catch (Exception e) {
                _logger.LogError(e, "Could not dismiss WebSocket");
            }

            return result;
        }

        private static void ValidateArguments(ILoggerFactory loggerFactory, Abstractions.Models.Session.Session session,
            IRangeClient rangeClient, ILogin login)
        {
            if (loggerFactory == null) {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            if (session == null) {
                throw new ArgumentNullException(nameof(session));
            }

            if (rangeClient == null) {
                throw new ArgumentNullException(nameof(rangeClient));
            }

            if (login == null) {
                throw new ArgumentNullException(nameof(login));
            }
        }

        private void TeardownWebsocket() {
            if (_webSocket == null) {
                return;
            }

            // Detaching again is harmless after DisconnectAsync, because removing a handler that
            // is not attached does nothing.
            _webSocket.Closed -= WsOnClosed;
            _webSocket.MessageReceived -= WsOnMessageReceived;
            _webSocket.Error -= WsOnError;
            _webSocket.Dispose();
            _webSocket = null;
            WebsocketConnectionId = null;
        }

        ~SessionContainer()
        {
            // The finalizer passes false so that the managed socket is not touched during
            // finalization; only the references are dropped.
            Dispose(false);
        }
        protected virtual void Dispose(bool isDisposing)
        {
            if (_isDisposed) {
                return;
            }
            
            // Only an explicit Dispose detaches and disposes the socket. Both paths then drop the
            // socket and handler references and set the disposed flag, and a second call returns
            // at the flag check.
            if (isDisposing)
            {
                TeardownWebsocket();
            }
            
            _webSocket = null;
            SessionMessageHandler = null;
            ActivityRawMessageHandler = null;
            ActivityMessageHandler = null;
            
            _isDisposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            // The explicit path has already released everything, so the finalizer is suppressed to
            // avoid running Dispose(false) later.
            GC.SuppressFinalize(this);
        }
        private void CheckIfDisposed()
        {
            // Methods that call this throw ObjectDisposedException once Dispose has run.
            // Properties such as Session, Login and the handler setters do not check the flag.
            if (!_isDisposed) {
                return;
            }

            throw new ObjectDisposedException("SessionContainer");
        }
    }
}
