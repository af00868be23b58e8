/*
 * Represents one registered local service. Open starts a long-running loop that broadcasts a
 * Broadcast-Notify every 10 to 15 seconds, and SendMessage broadcasts events under the service's
 * id. Close cancels the loop, unregisters the channel from its manager and broadcasts a ByeBye.
 * All traffic goes through ServiceManager.Send. After Close, the cancelled token makes SendMessage
 * and Notify throw OperationCanceledException.
 */
namespace SyvaTro.Api.Devices.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Logging;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A channel for communication between a local service and external consumers.
    /// </summary>
    public class ServiceMessageChannel
    {
        private static readonly ILog Log = LogProvider.For<ServiceMessageChannel>();
        /// <summary>
        /// Shared by every channel to jitter the notify intervals.
        /// </summary>
        private static readonly Random Random = new Random();

        private readonly ServiceManager _manager;
        private readonly string _serviceType;
        private readonly Guid _serviceId;
        private readonly string _displayName;
        private readonly Uri _location;

        /// <summary>
        /// Seconds advertised as MaxAge. The notify period of 10 to 15 seconds stays below it, so a
        /// receiver gets a refresh before its entry expires.
        /// </summary>
        private const int DefaultMaxAge = 20;

        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        internal ServiceMessageChannel(ServiceManager manager, string serviceType, Guid serviceId, string displayName, Uri location)
        {
            _manager = manager;
            _serviceType = serviceType;
            _serviceId = serviceId;
            _displayName = displayName;
            _location = location;
        }

        /// <summary>
        /// The type of service. The service type is a URI, example urn:syvatrogolf-com:SyvaTro:Camera:1.
        /// </summary>
        public string ServiceType => _serviceType;

        /// <summary>
        /// The unique id of this instance of the service.
        /// </summary>
        public Guid ServiceId => _serviceId;

        /// <summary>
        /// A human readable name used to select the service
        /// </summary>
        public string DisplayName => _displayName;

        public Uri Location => _location;

        public void SendMessage(string messageType, object payload)
        {
            // Throws OperationCanceledException once Close has run.
            _cancellationTokenSource.Token.ThrowIfCancellationRequested();

            if (messageType != LogMessage.MessageType && messageType != RaygunMessage.MessageType)
            {
                Log.Trace("Event {type}", messageType);
            }

            // JObject.FromObject throws for a payload that does not serialize to a JSON object,
            // such as a string or a number.
            _manager.Send(new WebSocketMessage
            {
                Type = "Broadcast-Event",
                SubType = messageType,
                Id = ServiceId.ToString(),
                Payload = JObject.FromObject(payload),
            });
        }

        internal Task Open()
        {
            // StartNew with an async lambda yields a task that completes at the loop's first
            // await, not when the loop ends. LongRunning affects only the part before that await.
            return Task.Factory
                .StartNew(
                    async () =>
                    {
                        while (!_cancellationTokenSource.Token.IsCancellationRequested)
                        {
                            try
                            {
                                Notify();

                                // Example: NextDouble 0.4 gives 20 * (0.5 + 0.1) = 12 seconds. The
                                // range runs from 10 up to, but not including, 15 seconds.
                                var delay = TimeSpan.FromSeconds(DefaultMaxAge * (0.5 + (0.25 * Random.NextDouble())));
                                await Task.Delay(delay, _cancellationTokenSource.Token);
                            }
                            catch (OperationCanceledException) when (_cancellationTokenSource.Token.IsCancellationRequested)
                            {
                                // Cancellation from Close ends the loop quietly, whether it
                                // surfaces from the delay or from Notify's token check. Other
                                // errors are logged and the loop continues.
                                return;
                            }
                            catch (Exception exception)
                            {
                                Log.Error(exception, "Notify failed");
                            }
                        }
                    },
                    TaskCreationOptions.LongRunning);
        }

        internal void Notify()
        {
            // Both the periodic loop and the manager's search replies call this. After Close it
            // throws, and the search handler catches and logs that.
            _cancellationTokenSource.Token.ThrowIfCancellationRequested();

            Log.Trace("Notify {type}", ServiceType);

            _manager.Send(new WebSocketMessage
            {
                Type = "Broadcast-Notify",
                SubType = ServiceType,
                Id = ServiceId.ToString(),
                Payload = JObject.FromObject(new NotifyMessage
                {
                    DisplayName = DisplayName,
                    Location = Location,
                    MaxAge = DefaultMaxAge,
                }),
            });
        }

        /// <summary>
        /// Unregisters the service.
        /// </summary>
        public void Close()
        {
            // A second Close returns here, so ByeBye is broadcast only once.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            // Cancelling first stops the loop and any later SendMessage or Notify. Remove then
            // keeps searches from finding the channel before the ByeBye goes out.
            _cancellationTokenSource.Cancel();

            _manager.Remove(this);

            Log.Trace("ByeBye {type}", ServiceType);

            _manager.Send(new WebSocketMessage
            {
                Type = "Broadcast-ByeBye",
                SubType = ServiceType,
                Id = ServiceId.ToString(),
            });
        }
    }
}
