/*
 * Wraps one tracker camera service in two directions: request methods call the service over an
 * HttpClient created for its location, and a handler on the tracker's websocket turns that
 * service's camera messages into typed events. GetInternalCamera builds a client by first reading
 * the service id from the camera info endpoint. Authorize adds a Session-Id header to the shared
 * HttpClient, so it applies to every request sent after it succeeds. The last known status lives
 * in one field, updated only by websocket state messages. Dispose detaches the handler, cancels
 * the token the GET helpers use and disposes the HttpClient.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Devices.Logging;
using SyvaTro.Api.Devices.Net.Http;

namespace SyvaTro.Api.Devices.Camera.TM4
{
    /// <summary>
    /// HTTP client for a tracker's camera service that also raises events from the tracker's
    /// websocket messages for this service.
    /// </summary>
    public class CameraClient : IDisposable
    {
        /// <summary>
        /// Supplies the websocket messages, session validation and the ApiClient used by
        /// GetInternalCamera.
        /// </summary>
        private readonly ITracker _tracker;
        /// <summary>
        /// Compared with each websocket message's Id so only events from this service are raised.
        /// </summary>
        private readonly string _serviceId;
        /// <summary>
        /// Created by HttpFactory for the constructor's location; every request method uses it, and
        /// Authorize changes its default headers.
        /// </summary>
        private readonly HttpClient _client;

        /// <summary>
        /// Result of merging every CameraState payload with the + operator; starts null, and
        /// GetStatus neither reads nor updates it.
        /// </summary>
        private CameraStatus _status;

        /// <summary>
        /// Passed only to the capabilities, status, setup and info GETs, so Dispose cancels those;
        /// SetSetup, GetSnapshot, Trigger and Convert3DPositions do not take it.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        public static async Task<CameraClient> GetInternalCamera(ITracker tracker)
        {
            var info = await tracker.ApiClient.GetAsync<CameraInfo>(new Uri(tracker.CameraUri, "info"));
            return new CameraClient(tracker, tracker.CameraUri, info.ServiceId);
        }
        /// <summary>
        /// All three arguments are checked before the HttpClient is created and the handler
        /// subscribed, so a failed check leaves nothing attached to the tracker.
        /// </summary>
        public CameraClient(ITracker t, Uri location, string serviceId)
        {
            _tracker = t ?? throw new ArgumentNullException(nameof(t));

            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            _serviceId = serviceId ?? throw new ArgumentNullException(nameof(serviceId));
            _client = HttpFactory.Default.Create(location);
            // Subscribes to the tracker's websocket; Dispose must run to unsubscribe, or the
            // tracker keeps this client alive.
            t.WebsocketMessage += OnWebsocketMessage;
        }

        /// <summary>
        /// Returns false without changing headers when the tracker rejects the token; otherwise the
        /// token is sent as Session-Id on every later request.
        /// </summary>
        public async Task<bool> Authorize(string controlToken)
        {
            if (controlToken == null)
            {
                throw new ArgumentNullException(nameof(controlToken));
            }

            // The tracker decides validity; if ValidateSession throws, the exception propagates
            // and the headers stay as they were.
            var success = await this._tracker.ValidateSession(controlToken);
            if (!success)
            {
                return false;
            }

            // Removing first keeps a single Session-Id header when authorizing again.
            _client.DefaultRequestHeaders.Remove("Session-Id");
            _client.DefaultRequestHeaders.Add("Session-Id", controlToken);
            return true;
        }

        /// <summary>
        /// Raised with the stored merged status object after each CameraState message, not with the
        /// raw payload.
        /// </summary>
        public event EventHandler<CameraStatus> StatusChanged;
        /// <summary>
        /// Raised for CameraInfo messages whose InfoType is "SettingsChanged", with InfoData read
        /// as CameraSetup.
        /// </summary>
        public event EventHandler<CameraSetup> SetupChanged;

        /// <summary>
        /// Each video clip event fires for the InfoType of the same name and carries InfoData
        /// converted to the matching nested CameraEvent type.
        /// </summary>
        public event EventHandler<CameraEvent.VideoClipThumbnail> VideoClipThumbnail;
        public event EventHandler<CameraEvent.VideoClipTriggered> VideoClipTriggered;
        public event EventHandler<CameraEvent.VideoClipStarted> VideoClipStarted;
        public event EventHandler<CameraEvent.VideoClipDone> VideoClipDone;
        /// <summary>
        /// Raised only after the failure's ErrorText has been logged as an error.
        /// </summary>
        public event EventHandler<CameraEvent.VideoClipFailed> VideoClipFailed;
        public event EventHandler<CameraEvent.VideoClipAborted> VideoClipAborted;
        public event EventHandler<CameraEvent.VideoClipProgress> VideoClipProgress;

        /// <summary>
        /// Filters by Type and service Id, then dispatches on SubType, and CameraInfo payloads
        /// dispatch again on InfoType. Nothing here catches exceptions, so a failing ToObject
        /// conversion or a throwing handler propagates to the code that raised WebsocketMessage.
        /// </summary>
        private void OnWebsocketMessage(WebSocketMessage message)
        {
            if (message.Type != "CameraEvent")
            {
                return;
            }

            // Messages from other camera services on the same tracker are ignored.
            if (_serviceId != null && message.Id != _serviceId)
            {
                return;
            }

            switch (message.SubType)
            {
                case "CameraInfo":
                    {
                        // The payload is first read as a CameraEvent envelope; its InfoData is
                        // converted a second time once InfoType picks the target type.
                        var info = message.Payload.ToObject<CameraEvent>();
                        switch (info.InfoType)
                        {
                            case "SettingsChanged":
                                SetupChanged?.Invoke(this, info.InfoData.ToObject<CameraSetup>());
                                break;
                            case "VideoClipTriggered":
                                VideoClipTriggered?.Invoke(this, info.InfoData.ToObject<CameraEvent.VideoClipTriggered>());
                                break;
                            case "VideoClipStarted":
                                VideoClipStarted?.Invoke(this, info.InfoData.ToObject<CameraEvent.VideoClipStarted>());
                                break;
                            case "VideoClipProgress":
                                VideoClipProgress?.Invoke(this, info.InfoData.ToObject<CameraEvent.VideoClipProgress>());
                                break;
                            case "VideoClipThumbnail":
                                VideoClipThumbnail?.Invoke(this, info.InfoData.ToObject<CameraEvent.VideoClipThumbnail>());
                                break;
                            case "VideoClipDone":
                                VideoClipDone?.Invoke(this, info.InfoData.ToObject<CameraEvent.VideoClipDone>());
                                break;
                            case "VideoClipFailed":
                                var failure = info.InfoData.ToObject<CameraEvent.VideoClipFailed>();
                                Log.Error("Video clip failed: {error}", failure.ErrorText);
                                VideoClipFailed?.Invoke(this, failure);
                                break;
                            case "VideoClipAborted":
                                VideoClipAborted?.Invoke(this, info.InfoData.ToObject<CameraEvent.VideoClipAborted>());
                                break;
                            default:
                                // Unknown info types are logged and dropped, so no event fires for
                                // them.
                                Log.Info("Unknown camera info message: {type}", info.InfoType);
                                break;
                        }

                        break;
                    }
                case "CameraState":
                    {
                        var status = message.Payload.ToObject<CameraStatus>();
                        // Each state message is merged into the stored status through the +
                        // operator, so handlers receive the accumulated status, not just the
                        // changed fields.
                        this._status += status;
                        StatusChanged?.Invoke(this, this._status);
                        break;
                    }
                default:
                    // Unknown subtypes are logged at info level and otherwise ignored.
                    Log.Info("Unknown camera message: {type}", message.SubType);
                    break;
            }
        }

        /// <summary>
        /// Declared after its first use in the handler; as a static field it is initialised before
        /// any instance exists, so the order does not matter.
        /// </summary>
        private static readonly ILog Log = LogProvider.For<CameraClient>();

        public Task<Capabilities> GetCapabilities()
        {
            return this._client.GetAsync<Capabilities>("capabilities", _tokenSource.Token);
        }

        public Task<CameraStatus> GetStatus()
        {
            return this._client.GetAsync<CameraStatus>("status", _tokenSource.Token);
        }

        public Task<CameraSetup> GetSetup()
        {
            return this._client.GetAsync<CameraSetup>("setup", _tokenSource.Token);
        }

        /// <summary>
        /// Not cancelled by Dispose, unlike the GET helpers; any non-success status throws
        /// HttpRequestException.
        /// </summary>
        public async Task SetSetup(CameraSetup setup)
        {
            var result = await this._client.PostAsync("setup", setup);
            result.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Asks for multipart content holding JSON metadata and a JPEG image.
        /// </summary>
        public async Task<ImageSnapshot> GetSnapshot()
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "snapshot");
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/mixed"));
            var result = await _client.SendAsync(request);
            if (result.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // Service Unavailable is reported as a timeout rather than an HTTP error.
                throw new TimeoutException();
            }

            // Any other failure status throws here, before the content is inspected.
            result.EnsureSuccessStatusCode();

            // A response that is not multipart skips straight to the InvalidDataException.
            if (result.Content.IsMimeMultipartContent())
            {
                var content = await result.Content.ReadAsMultipartAsync();

                // Parts are matched by media type, not position: the first JSON part and the first
                // JPEG part are used, and parts with no Content-Type are skipped.
                var metadataPart = content.Contents.FirstOrDefault(c =>
                    c.Headers.ContentType != null && c.Headers.ContentType.MediaType == "application/json");
                var imagePart = content.Contents.FirstOrDefault(c =>
                    c.Headers.ContentType != null && c.Headers.ContentType.MediaType == "image/jpeg");

                // Both a JSON and a JPEG part are required; otherwise InvalidDataException is
                // thrown below.
                if (metadataPart != null && imagePart != null)
                {
                    // Read as the TM4 ImageMetadata, the type MetadataConversions.ToImageMetadata
                    // maps into the projection model.
                    var metadata = await metadataPart.ReadAsAsync<ImageMetadata>();
                    var imageBytes = await imagePart.ReadAsByteArrayAsync();
                    return new ImageSnapshot(imageBytes, metadata);
                }
            }

            throw new System.IO.InvalidDataException();
        }

        public Task<CameraInfo> GetInfo()
        {
            return this._client.GetAsync<CameraInfo>("info", _tokenSource.Token);
        }

        /// <summary>
        /// The request body pairs the trigger id with the time in round-trip format, which for a
        /// UTC value ends in "Z"; failure is checked through EnsureSuccessStatusCodeWithStatus
        /// rather than EnsureSuccessStatusCode.
        /// </summary>
        public async Task Trigger(Guid triggerId, DateTime utcTriggertime)
        {
            // Only UTC times are accepted, since the round-trip "o" format would otherwise carry a
            // local offset or none.
            if (utcTriggertime.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("You must use a time in UTC");
            }
            var result = await this._client.PostAsync("trigger", new { id = triggerId, utcTriggertime = utcTriggertime.ToString("o") });
            result.EnsureSuccessStatusCodeWithStatus();
        }

        /// <summary>
        /// Only the part of the conversion reply that is read: one Position array per converted
        /// point.
        /// </summary>
        private class Convert3DPositionsResponse
        {
            public PixelPosition[] PixelPositions { get; set; }

            public class PixelPosition
            {
                public double[] Position { get; set; }
            }
        }

        /// <summary>
        /// Unsubscribes before cancelling and disposing, so later websocket messages no longer
        /// reach this instance.
        /// </summary>
        public void Dispose()
        {
            this._tracker.WebsocketMessage -= this.OnWebsocketMessage;
            // Cancelling stops pending status, setup, capability and info requests before the HTTP
            // client is disposed.
            this._tokenSource.Cancel();
            this._client.Dispose();
        }
        /// <summary>
        /// Posts the metadata and positions to the camera for conversion; each returned position
        /// must have at least two values.
        /// </summary>
        public async Task<Point[]> Convert3DPositions(ImageMetadata metadata, params Api.Data.Vector3D[] positions)
        {
            // Each position goes out as an object with a three-element position array, in the
            // order given, next to the metadata; called with no positions, an empty list is
            // posted.
            var result = await this._client.PostAsync("utils/convert3dpositions", new
            {
                metadata,
                positions = positions.Select(x => new { position = new[] { x.X, x.Y, x.Z } }),
            });
            result.EnsureSuccessStatusCodeWithStatus();
            var data = await result.Content.ReadAsAsync<Convert3DPositionsResponse>();

            // Results keep the reply's order, and only the first two entries of each returned
            // position become X and Y; any further entries are dropped.
            return data.PixelPositions.Select(x =>
            new Point
            {
                X = x.Position[0],
                Y = x.Position[1],
            }).ToArray();
        }
    }
}
