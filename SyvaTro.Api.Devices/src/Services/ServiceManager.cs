/*
 * Tracks services over one shared WebSocket channel. Local services registered here announce
 * themselves through their channels, while incoming Broadcast-Search, Notify, ByeBye and Event
 * messages are decoded and dispatched. Remote services whose type matches an earlier Search are
 * kept by id, reported through Added and Removed, and dropped when their max age passes without a
 * fresh notify. The local and remote dictionaries are locked on themselves, because expiration
 * checks resume after Task.Delay and can run alongside socket events. Dispose detaches from the
 * socket first, then closes the local channels and raises Removed for every remote service still
 * known.
 */
namespace SyvaTro.Api.Devices.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Logging;
    using Net.WebSockets;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Handles exchange of service-related information between application and services.
    /// </summary>
    /// <remarks>
    /// * Applications will listen for services of a certain type and get a list of 'local' services available
    /// * Services, local and remote, will register themselves and if they may be found, and sends keep-alive messages.
    /// * Services can communicate to other services and all applications.
    /// </remarks>
    public sealed class ServiceManager : IDisposable
    {
        private static readonly ILog Log = LogProvider.For<ServiceManager>();
        private readonly IWebSocketChannel _webSocket;

        /// <summary>
        /// Keyed by the service Guid. Add throws on a duplicate id, so registering the same id
        /// twice fails before that channel is opened.
        /// </summary>
        private readonly IDictionary<Guid, ServiceMessageChannel> _localServices = new Dictionary<Guid, ServiceMessageChannel>();
        /// <summary>
        /// Searched types, compared case-insensitively. A null entry is a wildcard that makes every
        /// incoming notify be accepted.
        /// </summary>
        private readonly HashSet<string> _servicesToSearchFor = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Remote services keyed by the string id received from the network, compared
        /// case-insensitively.
        /// </summary>
        private readonly IDictionary<string, ServiceInfo> _remoteServices = new Dictionary<string, ServiceInfo>(StringComparer.OrdinalIgnoreCase);

        private bool _isDisposed;

        public ServiceManager(IWebSocketChannel webSocket)
        {
            _webSocket = webSocket;
            // Messages can arrive as soon as the constructor returns. Dispose removes this
            // handler.
            webSocket.Message += WebSocketOnMessage;
        }

        /// <summary>
        /// Registers a local service that is reachable in the network.
        /// </summary>
        public async Task<ServiceMessageChannel> Register(string serviceType, Guid serviceId, string displayName = null, Uri location = null)
        {
            CheckDisposed();

            Log.Info("Registering service {type} {id} {name}", serviceType, serviceId, displayName);

            var service = new ServiceMessageChannel(this, serviceType, serviceId, displayName, location);

            lock (_localServices)
            {
                // Adding the channel before Open means a duplicate id throws here, so no notify is
                // ever sent for it.
                _localServices.Add(serviceId, service);
            }

            // Open's task finishes once the loop reaches its first delay, so when this await
            // completes the first Notify call has already been made.
            await service.Open();

            return service;
        }

        /// <summary>
        /// Searches for all local or remote services of a certain type. If type is null or empty all services on the network are found.
        /// </summary>
        /// <param name="serviceType">The type of services to find.</param>
        public void Search(string serviceType = null)
        {
            CheckDisposed();

            Log.Info("Registering search {type}", serviceType);

            // Null and empty both become null, the wildcard tested in the Broadcast-Notify case.
            // Nothing removes entries, so searches accumulate.
            _servicesToSearchFor.Add(string.IsNullOrEmpty(serviceType) ? null : serviceType);

            // Send wraps this in a Broadcast envelope. SubType keeps the original argument, so an
            // empty string is sent as is.
            Send(new WebSocketMessage
            {
                Type = "Broadcast-Search",
                SubType = serviceType,
            });
        }

        public event EventHandler<ServiceInfo> Added;

        private void OnAdded(ServiceInfo e)
        {
            Log.Info("Service added: {info}", e);

            Added?.Invoke(this, e);
        }

        /// <summary>
        /// Triggered whenever a service is no longer available.
        /// </summary>
        public event EventHandler<ServiceInfo> Removed;

        private void OnRemoved(ServiceInfo e)
        {
            Log.Info("Service removed: {info}", e);

            Removed?.Invoke(this, e);
        }

        /// <summary>
        /// Triggered whenever a service sends a message of a certain type.
        /// </summary>
        public event EventHandler<ServiceMessage> MessageReceived;

        /// <summary>
        /// When true to services on the same host are ignored.
        /// </summary>
        public bool IgnoreLocalServiceMessages { get; set; }

        private void OnMessageReceived(ServiceMessage e)
        {
#pragma warning disable SA1118 // Parameter must not span multiple lines
            // Guid.Parse throws on a ServiceId that is not a Guid. That exception reaches the
            // catch in WebSocketOnMessage, and the event is dropped for every listener.
            if (IgnoreLocalServiceMessages)
            {
                lock (_localServices)
                {
                    if (_localServices.ContainsKey(Guid.Parse(e.ServiceId)))
                    {
                        return;
                    }
                }
            }
#pragma warning restore SA1118 // Parameter must not span multiple lines

            // Log and Raygun messages skip the debug line, so relayed log traffic adds no entries
            // of its own.
            if (e.MessageType != LogMessage.MessageType && e.MessageType != RaygunMessage.MessageType)
            {
                Log.Debug("Message received: {type} from {id}", e.MessageType, e.ServiceId);
            }

            MessageReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Deserializing and processing are caught separately, so no exception propagates into the
        /// socket's event raiser. A bad message is logged with its raw text and dropped.
        /// </summary>
        private void WebSocketOnMessage(object sender, MessageEventArgs args)
        {
            WebSocketMessage message;

            try
            {
                message = Serialization.DeserializeAs<WebSocketMessage>(args.StringData);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Could not deserialize websocket message. {message}", args.StringData);
                return;
            }

            try
            {
                ProcessWebsocketMessage(message);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Could not process websocket message. {message}", args.StringData);
            }
        }

        private void ProcessWebsocketMessage(WebSocketMessage message)
        {
            // Any other Type matches no case and has no effect.
            switch (message.Type)
            {
                case "Broadcast-Search":
                    {
                        Log.Debug("Received Search {subType}", message.SubType);

                        ServiceMessageChannel[] localServices;

                        lock (_localServices)
                        {
#pragma warning disable SA1118 // Parameter must not span multiple lines
                            // The snapshot is taken under the lock so that Notify runs outside it.
                            // A null or empty SubType matches every local service.
                            localServices = _localServices.Values
                                .Where(s => string.IsNullOrEmpty(message.SubType) || StringComparer.OrdinalIgnoreCase.Equals(message.SubType, s.ServiceType))
                                .ToArray();
#pragma warning restore SA1118 // Parameter must not span multiple lines
                        }

                        foreach (var service in localServices)
                        {
                            try
                            {
                                // Each reply is caught separately, so one failing channel does not
                                // stop the rest. For example, a channel closed after the snapshot
                                // throws from its cancelled token.
                                service.Notify();
                            }
                            catch (Exception exception)
                            {
                                Log.Error(exception, "Failed to respond to search");
                            }
                        }

                        break;
                    }

                case "Broadcast-Notify":
                    {
                        // Currently we maintain a single list of services if is not divided into services we are searching for and services of other types.
                        lock (_remoteServices)
                        {
                            // A notify is accepted only if its type was searched for or a wildcard
                            // search exists. Any other notify is ignored and not stored, and
                            // returning here releases the lock.
                            if (!_servicesToSearchFor.Contains(message.SubType)
                                && !_servicesToSearchFor.Contains(null))
                            {
                                return;
                            }

                            // The payload is read only after the filter passes, so notifies for
                            // unsearched types are never parsed.
                            var notifyMessage = message.Payload.ToObject<NotifyMessage>();

                            Log.Debug("Received Notify {subType} from {id} {name}", message.SubType, message.Id, notifyMessage.DisplayName);

                            if (_remoteServices.TryGetValue(message.Id, out var knownService))
                            {
                                // The same location counts as a keep-alive, and only the expiry
                                // moves. With MaxAge 20 received at time t, ExpiresAt becomes t +
                                // 20 s, and the check already scheduled reschedules itself when it
                                // wakes. Object.Equals treats two null locations as equal.
                                if (Equals(knownService.Location, notifyMessage.Location))
                                {
                                    knownService.ExpiresAt = DateTimeOffset.Now + TimeSpan.FromSeconds(notifyMessage.MaxAge);
                                    return;
                                }

                                // A changed location is handled as a removal followed by a new
                                // entry. Listeners see Removed and then Added, and the old entry's
                                // expiration task stops at its reference check.
                                Log.Info("Service {service} moved from {from} to {to}", knownService, knownService.Location, notifyMessage.Location);

                                _remoteServices.Remove(message.Id);
                                OnRemoved(knownService);
                            }

                            knownService = new ServiceInfo
                            {
                                ServiceType = message.SubType,
                                ServiceId = message.Id,
                                DisplayName = notifyMessage.DisplayName,
                                Location = notifyMessage.Location,
                                ExpiresAt = DateTimeOffset.Now + TimeSpan.FromSeconds(notifyMessage.MaxAge),
                            };

                            _remoteServices.Add(knownService.ServiceId, knownService);

                            OnAdded(knownService);

                            // A check is started only for a new entry. Keep-alives rely on this
                            // one task rescheduling itself.
                            ScheduleExpirationCheck(knownService);
                        }

                        break;
                    }

                case "Broadcast-ByeBye":
                    {
                        Log.Info("Received ByeBye from {messageId}", message.Id);

                        lock (_remoteServices)
                        {
                            // A ByeBye for an unknown id, including one whose type was never
                            // searched for, raises nothing.
                            if (_remoteServices.TryGetValue(message.Id, out var knownService))
                            {
                                _remoteServices.Remove(message.Id);
                                OnRemoved(knownService);
                            }
                        }

                        break;
                    }

                case "Broadcast-Event":
                    {
                        // Events are delivered whatever the search set holds. The sender's id
                        // becomes ServiceId, which OnMessageReceived may parse as a Guid.
                        var serviceMessage = new ServiceMessage
                        {
                            MessageType = message.SubType,
                            ServiceId = message.Id,
                            Payload = message.Payload,
                        };

                        OnMessageReceived(serviceMessage);
                        break;
                    }
            }
        }

        /// <summary>
        /// Declared async void, so the caller continues at the first await and nothing observes the
        /// task.
        /// </summary>
        private async void ScheduleExpirationCheck(ServiceInfo knownService)
        {
            // This is zero or negative when MaxAge is 0 or the expiry has already passed. The
            // delay is then skipped and the check runs at once.
            var timeUntilExpired = knownService.ExpiresAt - DateTimeOffset.Now;

            Log.Trace("Scheduling expiration check for {service} in {seconds}", knownService, timeUntilExpired.TotalSeconds);

            if (timeUntilExpired > TimeSpan.Zero)
            {
                await Task.Delay(timeUntilExpired);
            }

            // Checks that wake after Dispose return here. A check that passed just before Dispose
            // cleared the dictionary finds no entry and returns as well.
            if (_isDisposed)
            {
                return;
            }

            lock (_remoteServices)
            {
                if (!_remoteServices.TryGetValue(knownService.ServiceId, out var service))
                {
                    // The service has been removed by another task
                    return;
                }

#pragma warning disable SA1118 // Parameter must not span multiple lines
                if (!ReferenceEquals(service, knownService))
                {
                    // A new service was created and this task is belongs to an earlier service instance.
                    return;
                }
#pragma warning restore SA1118 // Parameter must not span multiple lines

                // A keep-alive moved the expiry forward, so the check waits again for the
                // remaining time. Example: expiry t + 20 s, a notify at t + 15 s moves it to t +
                // 35 s, and the check waking at t + 20 s waits about 15 s more. The nested call
                // re-enters this lock on the same thread, which Monitor allows.
                if (knownService.ExpiresAt >= DateTimeOffset.Now)
                {
                    ScheduleExpirationCheck(knownService);
                    return;
                }

                Log.Error("Service timed out {service}", knownService);

                _remoteServices.Remove(knownService.ServiceId);
                OnRemoved(knownService);
            }
        }

        private void CheckDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(nameof(ServiceManager));
            }
        }

        /// <summary>
        /// Disposes all connections and notifies other services that this manager is no longer available.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            // Detaching first stops new incoming messages from adding services while the
            // collections are emptied.
            _webSocket.Message -= WebSocketOnMessage;
            // Set before the channels close, so Register and Search throw from now on and pending
            // expiration checks exit.
            _isDisposed = true;

            ServiceMessageChannel[] localServices;

            lock (_localServices)
            {
                // Snapshot and clear under the lock. Each Close then calls Remove, which finds
                // nothing. Close still broadcasts ByeBye through the socket, because only the
                // incoming handler was detached.
                localServices = _localServices.Values.ToArray();
                // ReSharper disable once MethodHasAsyncOverload
                _localServices.Clear();
            }

            foreach (var localService in localServices)
            {
                try
                {
                    localService.Close();
                }
                catch (Exception exception)
                {
                    Log.Warn(exception, "Failed to close service {service}", localService);
                }
            }

            ServiceInfo[] remoteServices;

            lock (_remoteServices)
            {
                // Removed is raised for each remote service outside the lock, after the dictionary
                // is already empty.
                remoteServices = _remoteServices.Values.ToArray();
                // ReSharper disable once MethodHasAsyncOverload
                _remoteServices.Clear();
            }

            foreach (var remoteService in remoteServices)
            {
                OnRemoved(remoteService);
            }
        }

        /// <summary>
        /// Called from ServiceMessageChannel.Close. Removing an id that is not present does
        /// nothing.
        /// </summary>
        internal void Remove(ServiceMessageChannel channel)
        {
            lock (_localServices)
            {
                _localServices.Remove(channel.ServiceId);
            }
        }

        /// <summary>
        /// Every outgoing message is nested as the Payload of a Broadcast envelope.
        /// WebSocketOnMessage instead reads incoming messages directly in the inner form, with Type
        /// Broadcast-Search, Notify, ByeBye or Event.
        /// </summary>
        internal void Send(WebSocketMessage webSocketMessage)
        {
            var message = new WebSocketMessage
            {
                Type = "Broadcast",
                Payload = JToken.FromObject(webSocketMessage),
            };

            _webSocket.SendMessage(Serialization.ToJson(message));
        }
    }
}
