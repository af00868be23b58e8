using System;
using System.Net.Http;
using System.Threading.Tasks;
using SyvaTro.Api.Data;

namespace SyvaTro.Api.Devices
{
    /// <summary>
    /// What the camera clients and the tracker extensions use of a tracker.
    /// </summary>
    public interface ITracker
    {
        Uri CameraUri { get; }

        string ControlToken { get; }

        HttpClient ApiClient { get; }

        event Action<WebSocketMessage> WebsocketMessage;

        HttpClient CreateHttpClient(Uri baseUri, params DelegatingHandler[] handlers);

        Task<bool> ValidateSession(string controlToken);

        Task<SystemInfo> GetSystemInfo();
    }
}
