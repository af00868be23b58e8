using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    /// <summary>
    /// Main range client. It owns the child API objects and the websocket events.
    /// </summary>
    public interface IRangeClient : IBaseClient, ILoginApi, IDisposable
    {
        ApiInfo ApiInfo { get; }
        /// <summary>
        /// IsConnected is settable, so it holds whatever state was last assigned rather than always
        /// reflecting the socket.
        /// </summary>
        bool IsConnected { get; set; }
        Site Site { get; }
        IBayApi BayApi { get; }
        IActivityApi ActivityApi { get; }
        ISessionApi SessionApi { get; }
        IInvitationApi InvitationApi { get; }
        IConfigurationApi ConfigurationApi { get; }
        IAssetApi AssetApi { get; }
        IStrokeApi StrokeApi { get; }
        ISimulatorApi SimulatorApi { get; }
        ISiteMembershipApi SiteMembershipApi { get; }
        IRangeBookingApi BookingApi { get; }

        /// <summary>
        /// Raised for websocket messages. OtherWsMessage receives raw text that is not handled as a
        /// trajectory or stroke message.
        /// </summary>
        event EventHandler<LiveTrajectoryMessage> LiveTrajectory;
        event EventHandler<StrokeMessage> Measurement;
        event EventHandler<string> OtherWsMessage;

        /// <summary>
        /// WS disconnected from existing connectionId
        /// </summary>
        event EventHandler Disconnected;


        /// <summary>
        /// Disconnects WS from the current connectionId
        /// </summary>
        /// <returns>async task</returns>
        Task DisconnectAsync();

        /// <summary>
        /// If user management is enabled:
        /// This will prepare a websocket that is connected to all bays on site.
        /// If user management is not enable:
        /// A websocket will be created, but not connected,
        /// the WS connection will be connected while using keepalive
        /// </summary>
        Task InitializeWebSocketAsync(bool allBays = true, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// Subscribe to measurements (stroke messages) from Range.
        /// </summary>
        /// <param name="ct">Cancellation token</param>
        /// <param name="connectionId">Optional: Connection id, default is null</param>
        /// <param name="bays">Bays to subscribe to</param>
        /// <see cref="Measurement"/>
        Task SubscribeToMeasurementsAsync(CancellationToken ct, string connectionId = null, params string[] bays);

        /// <summary>
        /// Create a temporary out-of-session token that can be
        /// used to upload shots with the API-KEY
        /// </summary>
        Task<TemporaryToken> CreateTemporaryTokenAsync(string playerName = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// Returns range info as a Site.
        /// </summary>
        Task<Site> GetRangeInfoAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<SiteTime> GetRangeInfoTimeAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// Returns the current websocket subscriptions as untyped JSON.
        /// </summary>
        Task<JObject> GetWsSubscriptionsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// Obsolete; use SimulatorApi.SimulateShotAsync instead.
        /// </summary>
        [Obsolete("Use SimulateShotApi instead")]
        Task SimulateShotAsync(SimulateShotRequest request, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// Builds a socket either from a link object and key or from a plain URL.
        /// </summary>
        IWebSocket CreateWebsocket(LinkObject linkObject, string key);
        IWebSocket CreateWebsocket(string url);
        Task SendWebSocketMessage(string message);
    }
}
