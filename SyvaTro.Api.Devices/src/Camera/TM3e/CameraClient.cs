/*
 * Talks to a tracker's camera over HTTP and through the device's websocket feed, covering
 * snapshots, target images, target positions, settings and video capture. The constructor builds
 * one HttpClient from the device's camera URI and subscribes to the device's websocket messages,
 * so events start arriving as soon as an instance exists. Incoming CameraEvent messages are routed
 * by subtype to OnStateChanged or OnSettingsChanged, which raise StateChanged and SettingsChanged,
 * and also VideoClip for finished clips. Target image and target position requests put the
 * device's current control token in the query string.
 */
namespace SyvaTro.Api.Devices.Camera.TM3e
{
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Logging;
    using Net.Http;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using SyvaTro.Api.Data;

    /// <summary>
    /// Pairs downloaded JPEG bytes with the metadata the camera returned for them; both references
    /// are stored as given at construction and are read-only afterward.
    /// </summary>
    public class ImageSnapshot
    {
        private readonly byte[] _jpegData;
        private readonly Metadata _metadata;

        public ImageSnapshot(byte[] jpegData, Metadata metadata)
        {
            _jpegData = jpegData;
            _metadata = metadata;
        }

        public byte[] JpegData => _jpegData;
        public Metadata Metadata => _metadata;
    }

    public sealed class CameraClient
    {
        private static readonly ILog Log = LogProvider.For<CameraClient>();

        private readonly ITracker _device;
        private readonly HttpClient _client;

        public CameraClient(ITracker device)
        {
            _device = device;
            // Every request below goes through this single client using relative paths.
            _client = device.CreateHttpClient(device.CameraUri);

            // From this point the device's event holds a reference to this client and delivers
            // messages to it.
            _device.WebsocketMessage += DeviceOnWebsocketMessage;
        }

        private void DeviceOnWebsocketMessage(WebSocketMessage message)
        {
            // Only messages of type CameraEvent are handled; other types, and unknown subtypes
            // inside CameraEvent, are ignored.
            switch (message.Type)
            {
                case "CameraEvent":
                    // Subscriber handlers run inside this try, so a failing payload conversion or
                    // a throwing handler is logged as a warning and does not reach the device's
                    // message dispatch.
                    try
                    {
                        switch (message.SubType)
                        {
                            case "CameraState":
                                OnStateChanged(message.Payload.ToObject<CameraStateMessage>());
                                break;

                            case "CameraSettings":
                                OnSettingsChanged(message.Payload.ToObject<CameraSettings>());
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(ex, "Camera client threw an exception");
                    }

                    break;
            }
        }

        /// <summary><c>GET /Snapshot</c></summary>
        /// <remarks><see cref="CameraClient.StateChanged">Ready2Capture[OK],CaptureNotReady</see></remarks>
        public async Task<ImageSnapshot> GetSnapshot()
        {
            var response = await _client.GetAsync<CameraSnapshot>("Snapshot");
            if (response == null) // if not 'ready to capture'
                return null;

            var absoluteUriPath = response.AbsoluteUriPath;
            // The snapshot reply only carries a path, so the image bytes are fetched in a second
            // request.
            var jpegData = await _client.GetByteArrayAsync(absoluteUriPath);

            return new ImageSnapshot(jpegData, response.Metadata);
        }

        public async Task<CameraTargetImage> GetTargetImage()
        {
            var message = await _client.GetAsync("TargetImage?ControlToken=" + _device.ControlToken);
            // EnsureSuccessStatusCode throws HttpRequestException on a non-success status, before
            // any header is read.
            message.EnsureSuccessStatusCode();

            // Headers.GetValues throws if the header is absent; equals signs are turned into
            // colons before the value is parsed as a Vector3D.
            var targetPosStr = message.Headers.GetValues("x-target-position").First().Replace('=', ':');
            var targetposition = Serialization.DeserializeAs<Vector3D>(targetPosStr);

            var pixelPosStr = message.Headers.GetValues("x-target-image-position").First().Replace('=', ':');
            var pixelPosition = Serialization.DeserializeAs<CameraUvCoordinate>(pixelPosStr);

            // The response body is the JPEG itself, read only after both headers have parsed.
            var jpegData = await message.Content.ReadAsByteArrayAsync();

            return new CameraTargetImage
            {
                ImageData = jpegData,
                TargetPosition = targetposition,
                PixelPosition = pixelPosition
            };
        }

        public Task SetTargetPosition(CameraTargetPosition position)
        {
            // The task is returned without being awaited here, so the caller's await sees its
            // completion and any exception.
            return _client.PostAsync("TargetPosition?ControlToken=" + _device.ControlToken, position);
        }

        #region Runtime events

        /// <summary>Ready2Capture, CaptureNotReady, VideoClipStart, VideoClipDone</summary>
        public event EventHandler<string> StateChanged;

        /// <summary>
        /// StateChanged is raised with the raw state string for every state, before any
        /// clip-specific handling.
        /// </summary>
        internal void OnStateChanged(CameraStateMessage stateMessage)
        {
            this.StateChanged?.Invoke(this, stateMessage.State);

            switch (stateMessage.State)
            {
                case "VideoClipStart":
                    {
                        var data = stateMessage.Data.ToObject<VideClipStartData>();
                    } break;

                case "VideoClipDone":
                    {
                        var data = stateMessage.Data.ToObject<VideoClipDoneData>();
                        // The clip's measurement id and absolute URI are passed to VideoClip
                        // subscribers; if Data is missing, the conversion throws, and when this is
                        // reached from a websocket message that exception is caught and logged
                        // there.
                        this.OnVideoClip(new MeasurementVideoEventArgs(data.Metadata.MeasurementId, data.AbsoluteUri));
                    } break;
            }
        }

        /// <summary>CurrentSettings</summary>
        public event EventHandler<CameraSettings> SettingsChanged;

        internal void OnSettingsChanged(CameraSettings e)
        {
            this.SettingsChanged?.Invoke(this, e);
        }

        #endregion

        #region Settings

        public async Task<CameraSettings> GetCameraSettings()
        {
            var result = await _client.GetAsync<CameraSettings>("CameraSettings");
            return result;
        }

        public async Task SetStreamingProfile(string profile)
        {
            // Only StreamingProfile is sent in the body; other settings are left out of it.
            await _client.PostAsync("CameraSettings", new { StreamingProfile = profile } );
        }

        public async Task StartVideoCapture(double preRoll = 2.1, double postRecord = 1.0)
        {
            var response = await _client.PostAsync("StartCapture", new
            {
                PreRoll = preRoll,
                PostRecord = postRecord
            });

            // A non-success status throws before the body is read as Metadata.
            response.EnsureSuccessStatusCode();
            var result = await response.Content.ReadAsAsync<Metadata>();
        }

        public async Task StopVideoCapture()
        {
            // Sends an empty string as the request body.
            await _client.PostAsync("StopCapture", "");
        }

        #endregion

        #region CameraEvents

        public event EventHandler<MeasurementVideoEventArgs> VideoClip;

        private void OnVideoClip(MeasurementVideoEventArgs e)
        {
            // The null-conditional invoke makes this a no-op when nothing is subscribed.
            this.VideoClip?.Invoke(this, e);
        }

        #endregion
    }
}
