using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Data;
using SyvaTro.Api.Devices.Logging;
using SyvaTro.Api.Devices.Net;
using SyvaTro.Api.Devices.Net.Http;
using SyvaTro.Api.Devices.Net.WebSockets;
using SyvaTro.Api.Devices.Services;

namespace SyvaTro.Api.Devices
{
    /// <summary>
    /// Represents Tracker.
    /// </summary>
    public sealed class Tracker : ITracker, IDisposable
    {
        /// <summary>
        /// The UPnP device type of a tracker.
        /// </summary>
        public const string SsdpDeviceType = "urn:schemas-upnp-org:device:SyvaTro:1";

        private static readonly ILog Log = LogProvider.For<Tracker>();

        public static readonly Version MinimumSupportedApiVersion = new Version(2, 0);

        /// <summary>
        /// This is unique per instance. It is sent at login and used to recognise this client's own
        /// SessionClosed message.
        /// </summary>
        private readonly string _clientId = Guid.NewGuid().ToString();
        private HttpClient _apiClient;
        private IWebSocketClient _webSocketClient;

        private readonly Uri _apiUri;
        private readonly Uri _websocketUri;
        private readonly Uri _cameraUri;
        private readonly Uri _presentationUri;
        private readonly string _displayName;
        private readonly int _serialNumber;
        private readonly IHttpFactory _httpFactory;
        private readonly IWebSocketClientFactory _webSocketClientFactory;
        private readonly string _deviceId;
        private string _localHostName;
        private string _controlToken;
        private DateTime _lastPing;
        private ServiceManager _services;
        // ReSharper disable once InconsistentNaming
        private volatile bool _disposed;
        private readonly DateTime _startTime;
        private TaskCompletionSource<bool> _connecting;
        private TaskCompletionSource<bool> _login;

        /// <summary>
        /// Gets the real device id for this radar.
        /// Will be a URL or IP address.
        /// </summary>
        /// <value>
        /// The device identifier.
        /// </value>
        public string DeviceId => _deviceId;

        /// <summary>
        /// Gets the presentation URI.
        /// </summary>
        /// <value>
        /// The presentation URI.
        /// </value>
        public Uri PresentationUri => _presentationUri;

        /// <summary>
        /// Gets the camera URI.
        /// </summary>
        /// <value>
        /// The camera URI.
        /// </value>
        public Uri CameraUri => _cameraUri;

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName => _displayName;

        /// <summary>
        /// Gets the serial number.
        /// The serial number of this radar.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public int SerialNumber => _serialNumber;

        /// <summary>
        /// Gets the name of the host computer name.
        /// This might be useful if you're connecting to the Radar through a NAT gateway and the DLL can resolve an
        /// actual IP address rather than just an IP that's router specific to us.
        /// </summary>
        /// <value>
        /// The name of the host computer.
        /// </value>
        public string LocalHostName => _localHostName;

        /// <summary>
        /// Creates a Tracker given the host name or IP address of the device
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>A new <see cref="Tracker"/>.</returns>
        public static Task<ITracker> Create(string deviceId)
        {
            return Create(deviceId, CancellationToken.None);
        }

        /// <summary>
        /// Creates a Tracker given the host name or IP address of the device
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A new <see cref="Tracker"/>.</returns>
        public static Task<ITracker> Create(string deviceId, CancellationToken cancellationToken)
        {
            return Create(HttpFactory.Default, WebSocketClientFactory.Default, deviceId, cancellationToken);
        }

        /// <summary>
        /// Creates a Tracker given the host name or IP address of the device
        /// </summary>
        /// <param name="httpFactory">The HTTP factory.</param>
        /// <param name="webSocketClientFactory">The web socket client factory.</param>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A new <see cref="Tracker"/>.</returns>
        /// <exception cref="TrackerNotFoundException">Failed to fetch Device Description</exception>
        /// <exception cref="TrackerException">Failed to parse Device Description, failed to fetch the api version or could not connect</exception>
        /// <exception cref="System.ArgumentException">deviceId must be a valid HTTP URI or IP address - deviceId</exception>
        public static async Task<ITracker> Create(IHttpFactory httpFactory, IWebSocketClientFactory webSocketClientFactory, string deviceId, CancellationToken cancellationToken)
        {
            Log.Info("Creating Tracker {deviceId}", deviceId);

            Uri pnpUri;
            // An absolute URI is used as given. A bare IPv4 address becomes http on port 2869 with
            // an empty path.
            if (Uri.IsWellFormedUriString(deviceId, UriKind.Absolute))
            {
                pnpUri = new Uri(deviceId);
            }
            else if (IsValidIPv4Address(deviceId))
            {
                // Assume it's an IP address
                pnpUri = new UriBuilder("http", deviceId, 2869).Uri;
            }
            else
            {
                throw new ArgumentException("deviceId must be a valid HTTP URI or IP address", nameof(deviceId));
            }

            try
            {
                XDocument doc;
                string deviceType;
                string serialNumber;

                using (var pnpClient = httpFactory.Create())
                {
                    HttpResponseMessage pnpResponse;

                    // fetch UPnP device description
                    try
                    {
                        // Not a lot of error handling here as we really can't do anything other than report an error

                        Log.Info("Fetching UPnP Device Description from {uri}", pnpUri);
                        pnpResponse = await pnpClient.GetAsync(pnpUri, cancellationToken).ConfigureAwait(false);

                        // ensure response is good
                        pnpResponse.EnsureSuccessStatusCode();
                    }
                    catch (Exception ex)
                    {
                        // there's likely no tracker at the given uri
                        Log.Info("Failed to fetch Device Description. There doesn't seem to be a radar at {uri}", pnpUri);
                        throw new TrackerNotFoundException("Failed to fetch Device Description", ex);
                    }

                    // Get the actual connection details for the device from Universal Plug and Pray
                    try
                    {
                        var stream = await pnpResponse.Content.ReadAsStreamAsync().ConfigureAwait(false);
                        // DTDs are ignored and no resolver is set, so the description cannot load
                        // external entities.
                        using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                        {
                            doc = XDocument.Load(reader);
                        }
                    }
                    catch (Exception ex)
                    {
                        // gah, something is wrong here
                        Console.WriteLine("Failed to parse XML");
                        throw new TrackerException("Failed to parse Device Description", ex);
                    }
                }

                var ns = XNamespace.Get("urn:schemas-upnp-org:device-1-0");

                // First throws if an element is missing. That exception, like the
                // NotSupportedException below, is wrapped as TrackerException by the outer catch.
                deviceType = doc.Descendants().First(x => x.Name == ns + "deviceType").Value;
                if (deviceType != SsdpDeviceType)
                {
                    throw new NotSupportedException("Unknown device type " + deviceType);
                }

                var api = new Uri(doc.Descendants().First(x => x.Name == ns + "api").Value);
                var cameraApi = new Uri(doc.Descendants().First(x => x.Name == ns + "cameraApi").Value);
                var websocketUri = new Uri(doc.Descendants().First(x => x.Name == ns + "webSocket").Value);
                // A port of -1 means the Uri has none, so 80 is set explicitly before the host is
                // rebased.
                if (websocketUri.Port <= 0)
                {
                    websocketUri = new UriBuilder(websocketUri) { Port = 80 }.Uri;
                }
                var presentationUri = new Uri(doc.Descendants().First(x => x.Name == ns + "presentationURL").Value);
                var displayName = doc.Descendants().First(x => x.Name == ns + "friendlyName").Value;
                serialNumber = doc.Descendants().First(x => x.Name == ns + "serialNumber").Value;
                // A serial number that is not an integer leaves SerialNumber as 0 instead of
                // failing creation.
                int.TryParse(serialNumber, out int serialNumberInt);

                // The api element gives us the IP address the tracker thinks it has in this
                // network. We always want the tracker's IP address as viewed from the outside
                // so we must rebase the uris to use the original host name instead if the        
                // one stated in the XML.
                if (api.Host != pnpUri.Host)
                {
                    Log.Info("Rebasing Device Description Uris from {from} to {to}", api.Host, pnpUri.Host);

                    api = new UriBuilder(api) { Host = pnpUri.Host }.Uri;
                    cameraApi = new UriBuilder(cameraApi) { Host = pnpUri.Host }.Uri;
                    websocketUri = new UriBuilder(websocketUri) { Host = pnpUri.Host }.Uri;
                    presentationUri = new UriBuilder(presentationUri) { Host = pnpUri.Host }.Uri;
                }

                VersionInfo version;
                try
                {
                    using (var apiClient = httpFactory.Create())
                    {
                        apiClient.BaseAddress = api;
                        // The empty relative path requests the api base address itself, which
                        // returns the version.
                        version = await apiClient.GetAsync<VersionInfo>("", cancellationToken).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    throw new TrackerException("Failed to fetch api version", ex);
                }

                // Version.TryParse needs at least major.minor, so a bare "2" is rejected here.
                if (!Version.TryParse(version.Version, out Version apiVersion))
                {
                    throw new NotSupportedException("Failed to parse API version " + version.Version);
                }
                // Anything below 2.0, e.g. "1.9", is refused.
                if (apiVersion < MinimumSupportedApiVersion)
                {
                    throw new NotSupportedException("Unsupported API version " + version.Version);
                }

                // At this point we have enough info to construct the tracker retrieve basic info and subscribe to updates
                return new Tracker(httpFactory, webSocketClientFactory, deviceId, api, websocketUri, cameraApi, presentationUri, displayName, serialNumberInt);
            }
            catch (TrackerException)
            {
                // TrackerExceptions already carry a specific message and are rethrown unchanged.
                // Everything else becomes "Could not connect".
                throw;
            }
            catch (Exception ex)
            {
                throw new TrackerException("Could not connect to Tracker", ex);
            }
        }

        private static bool IsValidIPv4Address(string address)
        {
            var parts = address.Split('.');

            if (parts.Length == 4)
            {
                // Does this end up being a number within the allowed ranges?
                return parts.All(p => byte.TryParse(p, out var number));
            }
            return false;
        }

        private Tracker(IHttpFactory httpFactory, IWebSocketClientFactory webSocketClientFactory, string deviceId, Uri apiUri, Uri websocketUri, Uri cameraUri, Uri presentationUri, string displayName, int serialNumber)
        {
            _httpFactory = httpFactory ?? throw new ArgumentNullException(nameof(httpFactory));
            _webSocketClientFactory = webSocketClientFactory ?? throw new ArgumentNullException(nameof(webSocketClientFactory));
            _deviceId = deviceId ?? throw new ArgumentNullException(nameof(deviceId));
            _apiUri = apiUri ?? throw new ArgumentNullException(nameof(apiUri));
            _websocketUri = websocketUri ?? throw new ArgumentNullException(nameof(websocketUri));
            _cameraUri = cameraUri ?? throw new ArgumentNullException(nameof(cameraUri));
            _presentationUri = presentationUri ?? throw new ArgumentNullException(nameof(presentationUri));
            _displayName = displayName ?? throw new ArgumentNullException(nameof(displayName));
            _serialNumber = serialNumber;

            // This is local time, used only as the origin for DieAfter.
            _startTime = DateTime.Now;
        }




        /// <summary>
        /// Opens a websocket connection to the tracker and subscribes to events.
        /// </summary>
        public Task Connect(CancellationToken cancellationToken)
        {
            return Connect(new[]
                {
                    "SessionOpened",
                    "SessionClosed",
                    "Setup",
                    "SystemState",
                    "TrackerState",
                    "LiveTrajectory",
                    "Measurement",
                    "Files",
                    "CameraEvent",
                    "Broadcast-Search",
                    "Broadcast-Notify",
                    "Broadcast-ByeBye",
                    "Broadcast-Event"
                }, cancellationToken);
        }

        public Task Connect()
        {
            return Connect(CancellationToken.None);
        }

        public async Task Connect(string[] topics, CancellationToken cancellationToken)
        {
            CheckDisposed();

            if (topics == null)
            {
                throw new ArgumentNullException(nameof(topics));
            }

            Log.Info("Subscribing to tracker events");

            // This is created before the socket opens so that the Subscribe acknowledgement can
            // complete it. Cancelling the token faults the wait below with a cancellation.
            _connecting = new TaskCompletionSource<bool>();
            cancellationToken.Register(() =>
            {
                _connecting.TrySetCanceled();
            });

            // The heartbeat is measured from the moment the socket is opened until a message arrives.
            _lastPing = DateTime.Now;

            Log.Info("Opening websocket at {uri}", _websocketUri);

            _webSocketClient =
            _webSocketClientFactory.CreateClient()
                .OnOpen(obj =>
                {
                    Log.Info("Websocket opened. Subscribing");
                    var subscribeMessage = new WebSocketMessage
                    {
                        Type = "Subscribe",
                        Payload = JToken.FromObject(new
                        {
                            Topics = new[]
                            {
                                "ALL!"
                            }
                        })
                    };

                    SendMessage(subscribeMessage);
                })
                .OnMessage(WebSocketOnMessage)
                .OnClose(WebSocketOnClosed)
                .OnError(WebSocketOnError)
                .Open(_websocketUri);

            // Only the Subscribe acknowledgement or the cancellation token ends this wait. A close
            // or error before the acknowledgement does not complete it.
            await _connecting.Task.ConfigureAwait(false);

            // Try to resolve the hostname when in a NAT'ed environment
            try
            {
                // Only PlatformNotSupportedException is tolerated here. Then LocalHostName stays
                // null and other failures propagate out of Connect.
                _localHostName = await Network.GetLocalAddressFromUriAsync(_websocketUri);
            }
            catch (PlatformNotSupportedException)
            {
                // That's ok;
            }
            Log.Info("Local hostname is {hostname}", _localHostName ?? "unknown");

            // Connected is raised only after the subscription is acknowledged and the local
            // address lookup has finished.
            OnConnectionStateChanged(ConnectionState.Connected);
        }

        public Task Connect(params string[] topics)
        {
            return Connect(topics, CancellationToken.None);
        }

        public Task Disconnect()
        {
            return Disconnect(CancellationToken.None);
        }

        public async Task Disconnect(CancellationToken cancellationToken)
        {
            CheckDisposed();

            Log.Info("Unsubscribing from tracker events");

            if (_webSocketClient == null)
            {
                return;
            }

            // Logout is only attempted while holding a control token. Only cancellation is
            // swallowed, and any other failure propagates, skipping OnDisconnected.
            if (OperatorState == OperatorState.Operator)
            {
                try
                {
                    await Logout(cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // Doesn't matter. We don't really care
                    Log.Warn("Failed to logout");
                }
            }

            OnDisconnected();
        }

        private void OnDisconnected()
        {
            // Services are released before the socket they were built on. Clearing the field lets
            // Services build a new manager on the next socket after a reconnect.
            if (_services != null)
            {
                _services.Dispose();
                _services = null;
            }

            if (_webSocketClient != null)
            {
                try
                {
                    _webSocketClient.Dispose();
                }
                catch (Exception ex)
                {
                    Log.Info(ex, "Could not close socket");
                }
                _webSocketClient = null;
            }

            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        public event EventHandler<ConnectionState> ConnectionStateChanged;

        private void OnConnectionStateChanged(ConnectionState e)
        {
            Log.Info("Connection state changed {state}", e);
            ConnectionStateChanged?.Invoke(this, e);
        }

        public void SendMessage(WebSocketMessage message)
        {
            CheckDisposed();

            // Sending while not connected is silently dropped rather than raising an error.
            if (_webSocketClient == null)
            {
                return;
            }

            _webSocketClient.SendMessage(message.ToJson());

            if (WebSocketTimeout != Timeout.InfiniteTimeSpan)
            {
                // Treat the connection as broken when nothing has been received within the timeout.
                if (DateTime.Now - _lastPing > WebSocketTimeout)
                {
                    // Setting this to MaxValue makes DateTime.Now - _lastPing negative, so the
                    // timeout check stops firing until an incoming message resets _lastPing. This
                    // raises the broken-connection error once rather than on every send.
                    _lastPing = DateTime.MaxValue;
                    WebSocketOnError(null, new Exception("Incoming websocket connection is broken. Disconnecting"));
                }
            }
        }

        private void WebSocketOnMessage(IWebSocketClient webSocketClient, MessageEventArgs args)
        {
            // DieAfter is measured from construction, not from Connect. Dropped messages also skip
            // the _lastPing update, so they can trigger the heartbeat timeout as well.
            if (DieAfter != Timeout.InfiniteTimeSpan)
            {
                if (DateTime.Now > _startTime + DieAfter)
                {
                    // Silently disregard the message
                    // This is good for testing how things behave on dropped messages
                    return;
                }
            }

            // The raw event fires before deserialization, so subscribers also see messages that
            // fail to parse.
            RawWebsocketMessage?.Invoke(args.StringData);

            WebSocketMessage message;

            try
            {
                message = args.StringData.DeserializeAs<WebSocketMessage>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Could not deserialize websocket message. {message}", args.StringData);
                // A message that cannot be parsed is treated as a broken connection. Error is
                // raised and the socket is torn down.
                WebSocketOnError(null, ex);
                return;
            }

            try
            {
                // Any message that deserializes counts as a sign of life for the heartbeat check
                // in SendMessage, not just Ping.
                _lastPing = DateTime.Now;

                // Acknowledgements are completed here, before logging and the switch, and are
                // never forwarded to WebsocketMessage.
                if (message.Type == "Acknowledge" && message.SubType == "Subscribe")
                {
                    _connecting.TrySetResult(true);
                    return;
                }

                if (message.Type == "Acknowledge" && message.SubType == "AuthToken")
                {
                    _login.TrySetResult(true);
                    return;
                }

                if (message.Payload != null)
                {
                    if (message.Type != "LiveTrajectory")
                    {
                        Log.Trace("Received message: {type}/{subType} {payload}", message.Type, message.SubType, message.Payload.ToJson());
                    }
                }
                else
                {
                    Log.Trace("Received message: {type}/{subType}", message.Type, message.SubType);
                }

                switch (message.Type)
                {
                    case "Ping":
                        SendMessage(new WebSocketMessage
                        {
                            Type = "Pong"
                        });
                        Log.Trace("Ping -> Pong");
                        // Pings are answered and then returned from, so WebsocketMessage never
                        // sees them.
                        return;
                    case "SessionOpened":
                        OnSessionStatusChanged(message.Payload.ToObject<SessionStatus>());
                        break;
                    case "SessionClosed":
                        // Subscribers get a null status before this payload is read, so a
                        // malformed payload still leaves the session reported as closed.
                        OnSessionStatusChanged(null);
                        var session = message.Payload.ToObject<SessionStatus>();

                        // Is we happen to already believe that we're logged in make sure that this is *my* log out message
                        if (ControlToken != null && (session.ClientId == null || StringComparer.OrdinalIgnoreCase.Equals(_clientId, session.ClientId)))
                        {
                            Log.Warn("Logged out");
                            ControlToken = null;
                            OnOperatorStateChanged();
                        }
                        break;
                    case "Setup":
                        OnSetupChanged(message.Payload.ToObject<SyvaTroSetup>());
                        break;
                    case "TrackerState":
                        OnTrackerStateChanged((string)message.Payload["TrackerState"]);
                        break;
                    case "SystemState":
                        OnSystemStateChanged((string)message.Payload["SystemState"]);
                        break;
                    case "LaunchData":
                    case "Measurement":
                        // LaunchData and Measurement share one handler, and their payload is
                        // passed on as raw JSON text rather than a typed object.
                        OnMeasurement(new MeasurementEventArgs(message.Id, message.Payload.ToString()));
                        break;
                    case "LiveTrajectory":
                        OnLiveTrajectory(new LiveTrajectoryEventArgs(message.Id, message.Payload.ToObject<LiveTrajectorySingleOrArray>().PositionList));
                        break;
                    case "Files":
                        switch (message.SubType)
                        {
                            case "MeasurementData":
                                OnMeasurementFiles(new MeasurementFilesEventArgs(message.Id, message.Payload.ToObject<string[]>()));
                                break;
                        }
                        break;
                    case "Acknowledge":
                        switch (message.SubType)
                        {
                            case "Subscribe":
                                _connecting.TrySetResult(true);
                                return;
                            case "AuthToken":
                                _login.TrySetResult(true);
                                return;
                        }
                        break;
                }

                //final, generic, full message parse, 
                WebsocketMessage?.Invoke(message);
            }
            catch (Exception ex)
            {
                // Exceptions from event subscribers land here too. They are logged and never reach
                // the websocket client.
                Log.Error(ex, "Could not handle websocket message: {type}/{subType}", message.Type, message.SubType);
            }
        }

        /// <summary>
        /// Occurs when [websocket message].
        /// </summary>
        public event Action<WebSocketMessage> WebsocketMessage;

        /// <summary>
        /// Occurs when [raw websocket message] is called.
        /// Good for trapping messages before our internal parsing classes.
        /// </summary>
        public event Action<string> RawWebsocketMessage;

        /// <summary>
        /// Occurs when [measurement files].
        /// </summary>
        public event EventHandler<MeasurementFilesEventArgs> MeasurementFiles;
        private void OnMeasurementFiles(MeasurementFilesEventArgs e)
        {
            MeasurementFiles?.Invoke(this, e);
        }

        private void WebSocketOnError(IWebSocketClient webSocketClient, Exception exception)
        {
            Log.Error(exception, "WebSocketOnError");

            OnError(exception);
            OnDisconnected();
        }

        private void WebSocketOnClosed(IWebSocketClient webSocketClient, CloseEventArgs closeEventArgs)
        {
            Log.Info("WebSocketOnClosed");

            OnDisconnected();
        }

        /// <summary>
        /// Occurs when [error].
        /// </summary>
        public event EventHandler<Exception> Error;

        private void OnError(Exception exception)
        {
            Error?.Invoke(this, exception);
        }

        /// <summary>
        /// Occurs when [operator state changed].
        /// </summary>
        public event EventHandler<OperatorState> OperatorStateChanged;

        private void OnOperatorStateChanged()
        {
            OperatorStateChanged?.Invoke(this, OperatorState);
        }

        /// <summary>
        /// Occurs when [session status changed].
        /// </summary>
        public event EventHandler<SessionStatus> SessionStatusChanged;

        private void OnSessionStatusChanged(SessionStatus e)
        {
            SessionStatusChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when [setup changed].
        /// </summary>
        public event EventHandler<SyvaTroSetup> SetupChanged;

        private void OnSetupChanged(SyvaTroSetup e)
        {
            SetupChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when [tracker state changed].
        /// </summary>
        public event EventHandler<string> TrackerStateChanged;

        private void OnTrackerStateChanged(string e)
        {
            TrackerStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when [system state changed].
        /// </summary>
        public event EventHandler<string> SystemStateChanged;

        private void OnSystemStateChanged(string e)
        {
            SystemStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when [measurement].
        /// </summary>
        public event EventHandler<MeasurementEventArgs> Measurement;

        private void OnMeasurement(MeasurementEventArgs e)
        {
            Measurement?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when [live trajectory].
        /// </summary>
        public event EventHandler<LiveTrajectoryEventArgs> LiveTrajectory;

        private void OnLiveTrajectory(LiveTrajectoryEventArgs e)
        {
            LiveTrajectory?.Invoke(this, e);
        }

        /// <summary>
        /// Gets the current access token.
        /// </summary>
        /// <value>
        /// The control token.
        /// </value>
        public string ControlToken
        {
            get { return _controlToken; }
            private set
            {
                _controlToken = value;

                // Request headers are fixed when an HttpClient is created. Dropping the cached
                // client here means the next ApiClient access builds one with or without the
                // Session-Id header to match the new token.
                _apiClient?.Dispose();
                _apiClient = null;
            }
        }

        /// <summary>
        /// Logs in the specified operator.
        /// </summary>
        /// <param name="operator">The operator.</param>
        /// <param name="software">The software.</param>
        /// <param name="forceOperator">if set to <c>true</c> [force operator].</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task: .</returns>
        /// <exception cref="System.InvalidOperationException">You must Connect first</exception>
        public async Task Login(string @operator, string software, bool forceOperator = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            CheckDisposed();

            // The login is confirmed through a websocket acknowledgement, so a socket is required.
            if (_webSocketClient == null)
            {
                throw new InvalidOperationException("You must Connect first");
            }

            Log.Info("Logging in. Operator:{operator}, Software:{software}, ClientId:{clientId}", @operator, software, _clientId);

            var result = await ApiClient.PostAsync("Login",
                new
                {
                    Username = "admin",
                    Password = "",
                    Operator = @operator,
                    Software = software,
                    ClientId = _clientId,
                    ForceOperator = forceOperator
                }, cancellationToken).ConfigureAwait(false);

            // Every non-success status is reported as the operator role being taken, whatever the
            // actual cause.
            if (!result.IsSuccessStatusCode)
            {
                throw new OperatorRoleTakenException();
            }

            var content = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
            // The body is a JSON string literal, so the surrounding quotes are stripped to get the
            // raw token.
            var token = content.Trim('"');

            // The completion source must exist before the AuthToken message is sent, because its
            // acknowledgement completes it from the socket thread. An AuthToken acknowledgement
            // arriving while _login is still null throws inside the handler and is only logged.
            _login = new TaskCompletionSource<bool>();


            SendMessage(new WebSocketMessage
            {
                Type = "AuthToken",
                Payload = JToken.FromObject(new
                {
                    session = token
                })
            });

            await _login.Task.ConfigureAwait(false);

            // The token is stored only after the tracker has acknowledged it over the websocket.
            // Storing it also discards the cached ApiClient.
            ControlToken = token;
            OnOperatorStateChanged();
        }

        public async Task<bool> ValidateSession(string controlToken)
        {
            CheckDisposed();

            using (var client = _httpFactory.Create(_apiUri))
            {
                // This uses its own short-lived client carrying the given token, so it neither
                // reads nor changes ControlToken.
                client.DefaultRequestHeaders.Add("Session-Id", controlToken);
                var result = await client.PostAsync("ValidateSession", "");
                return result.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Logs the out.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        private async Task Logout(CancellationToken cancellationToken)
        {
            Log.Info("Logging out");

            var result = await ApiClient.PostAsync("Logout", "", cancellationToken).ConfigureAwait(false);
            // The token is cleared before the status check. The local state becomes Viewer even if
            // the tracker rejects the logout, and in that case the exception propagates and
            // OperatorStateChanged is not raised.
            ControlToken = null;
            result.EnsureSuccessStatusCode();

            OnOperatorStateChanged();
        }


        /// <summary>
        /// Gets the state of the operator.
        /// </summary>
        /// <value>
        /// The state of the operator.
        /// </value>
        public OperatorState OperatorState => ControlToken == null ? OperatorState.Viewer : OperatorState.Operator;

        /// <summary>
        /// Creates the HTTP client.
        /// Can be used for raw communication when things are not exposed via this SDK
        /// </summary>
        /// <param name="baseUri">The base URI.</param>
        /// <param name="handlers">The handlers.</param>
        /// <returns>A new http client.</returns>
        public HttpClient CreateHttpClient(Uri baseUri, params DelegatingHandler[] handlers)
        {
            CheckDisposed();

            var client = _httpFactory.Create(baseUri, handlers);

            // The header reflects the token at creation time. Clients created earlier keep the old
            // value.
            if (ControlToken != null)
            {
                client.DefaultRequestHeaders.Add("Session-Id", ControlToken);
            }

            var assembly = typeof(Tracker).GetTypeInfo().Assembly;
            var assemblyName = new AssemblyName(assembly.FullName);
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(assemblyName.Name, assemblyName.Version.ToString(3)));

            return client;
        }

        /// <summary>
        /// Gets the API client.
        /// </summary>
        /// <value>
        /// The API client.
        /// </value>
        public HttpClient ApiClient => _apiClient ?? (_apiClient = CreateHttpClient(_apiUri));

        /// <summary>
        /// Gets the status of the tracker.
        /// </summary>
        /// <returns>Task: Current Tracker Status.</returns>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public Task<SyvaTroStatus> GetStatus()
        {
            return GetStatus(CancellationToken.None);
        }

        /// <summary>
        /// Gets the status of the tracker.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task: Current Tracker Status.</returns>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public async Task<SyvaTroStatus> GetStatus(CancellationToken cancellationToken)
        {
            CheckDisposed();

            var status = await ApiClient.GetAsync<SyvaTroStatus>("Status", cancellationToken).ConfigureAwait(false);
           
            return status;
        }


        /// <summary>
        /// Gets the type of the session.
        /// </summary>
        /// <returns>A SessionType enumeration value.</returns>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public Task<SessionStatus> GetSessionStatus()
        {
            return GetSessionStatus(CancellationToken.None);
        }

        /// <summary>
        /// Gets the type of the session.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A SessionType enumeration value.</returns>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public async Task<SessionStatus> GetSessionStatus(CancellationToken cancellationToken)
        {
            CheckDisposed();

            var status = await ApiClient.GetAsync<SessionStatus>("SessionStatus", cancellationToken).ConfigureAwait(false);

            return status;
        }

        /// <summary>
        /// Gets the system information
        /// </summary>
        /// <returns>Task.</returns>
        public Task<SystemInfo> GetSystemInfo()
        {
            return GetSystemInfo(CancellationToken.None);
        }

        /// <summary>
        /// Gets the system information
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        public async Task<SystemInfo> GetSystemInfo(CancellationToken cancellationToken)
        {
            CheckDisposed();

            var result = await ApiClient.GetAsync<SystemInfo>("SystemInfo", cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Gets the setup.
        /// </summary>
        /// <returns>Task.</returns>
        public Task<SyvaTroSetup> GetSetup()
        {
            return GetSetup(CancellationToken.None);
        }

        /// <summary>
        /// Gets the setup.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        public async Task<SyvaTroSetup> GetSetup(CancellationToken cancellationToken)
        {
            CheckDisposed();

            var result = await ApiClient.GetAsync<SyvaTroSetup>("Setup", cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Sets the setup.
        /// </summary>
        /// <param name="setup">The setup.</param>
        /// <returns>Task.</returns>
        public Task SetSetup(SyvaTroSetup setup)
        {
            return SetSetup(setup, CancellationToken.None);
        }

        /// <summary>
        /// Sets the setup.
        /// </summary>
        /// <param name="setup">The setup.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        public async Task SetSetup(SyvaTroSetup setup, CancellationToken cancellationToken)
        {
            CheckDisposed();

            var result = await ApiClient.PostAsync("Setup", setup, cancellationToken).ConfigureAwait(false);

            result.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Downloads a file from the tracker.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="destinationStream">The destination stream.</param>
        /// <param name="progress">An optional progress reporter. Beware that newer Trackers will compress your stream and the
        /// transfered bytes might be very different from the actual bytes arriving. Use this for indication purposes only.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public async Task DownloadFile(string uri, Stream destinationStream, IProgress<ProgressChangedEventArgs> progress = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            CheckDisposed();

            // Without progress the cached ApiClient is used, which carries the session header.
            // With progress a fresh factory client is used, built from the handler only.
            if (progress == null)
            {
                var response = await ApiClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                await response.Content.CopyToAsync(destinationStream).ConfigureAwait(false);
            }
            else
            {
                EventHandler<HttpProgressEventArgs> progressHandler = (sender, args) =>
                {
                    progress.Report(args);
                };

                var pmh = new ProgressMessageHandler();
                pmh.HttpReceiveProgress += progressHandler;

                try
                {
                    var client = _httpFactory.Create(pmh);
                    var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);

                    await response.Content.CopyToAsync(destinationStream).ConfigureAwait(false);
                }
                finally
                {
                    // Detaching the handler stops further reports reaching the caller's progress
                    // object once the call returns.
                    pmh.HttpReceiveProgress -= progressHandler;
                }
            }
        }

        /// <summary>
        /// Gets the SyvaTro services are available if we're logged in.
        /// </summary>
        /// <value>
        /// The services.
        /// </value>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public ServiceManager Services
        {
            get
            {
                CheckDisposed();
                // The manager is bound to whatever socket exists at first access. If that is
                // before Connect, it holds null.
                return _services ?? (_services = new ServiceManager(_webSocketClient));
            }
        }

        /// <summary>
        /// Checks if the class is disposed.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Thrown if this instance is disposed.</exception>
        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(typeof(Tracker).FullName);
            }
        }

        /// <summary>
        /// Implements the dispose pattern
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="Tracker"/> class.
        /// </summary>
        ~Tracker()
        {
            Dispose(false);
        }

  
        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        public bool IsDisposed => _disposed;

        /// <summary>
        /// The heartbeat timeout. Defaults to infinite.
        /// </summary>
        public static TimeSpan WebSocketTimeout { get; set; } = Timeout.InfiniteTimeSpan;

        /// <summary>
        /// Triggers a failure after x time. This is only really useful in testing to see how the sofware behaves when the Tracker falls out.
        /// </summary>
        public static TimeSpan DieAfter { get; set; } = Timeout.InfiniteTimeSpan;


        /// <summary>
        /// Implements the dispose pattern
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        private void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases anything. The finalizer path returns at once, and
            // setting _disposed first makes any repeated call a no-op.
            if (!disposing || _disposed)
            {
                return;
            }

            _disposed = true;

            // Disposing closes the socket without logging out and without raising
            // ConnectionStateChanged, unlike Disconnect.
            if (_webSocketClient != null)
            {
                _webSocketClient.Dispose();
                _webSocketClient = null;
            }

            _apiClient?.Dispose();
            _apiClient = null;
        }
    }
}
