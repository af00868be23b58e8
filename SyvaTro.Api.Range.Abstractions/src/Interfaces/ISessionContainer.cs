/*
 * Declares a holder for one Session together with its login, player id, websocket connection id,
 * message handlers and activity list, which is why its session calls take no Session argument.
 * ISessionMessageHandler receives the pushed session events. These are measurements, live
 * trajectories, dynamic bay launch and final measurements, session expiry and end, and websocket
 * connect, close and error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Models.Session.Events;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ISessionContainer : IDisposable
    {
        /// <summary>
        /// Session, PlayerId and WebsocketConnectionId are read-only here. Login, the three
        /// handlers and Activities can be replaced by the caller.
        /// </summary>
        Session Session { get; }
        ILogin Login { get; set; }
        string PlayerId { get; }
        string WebsocketConnectionId { get; }
        ISessionMessageHandler SessionMessageHandler { get; set; }
        IActivityMessageHandler ActivityMessageHandler { get; set; }
        IActivityRawMessageHandler ActivityRawMessageHandler { get; set; }
        /// <summary>
        /// Activities is a settable List, so callers can swap the whole list or edit it in place.
        /// </summary>
        List<Activity> Activities { get; set; }

        Task EndSessionAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task KeepAliveAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// The fullMeasurements flag is required, with no default.
        /// </summary>
        Task<List<Stroke>> GetStrokesAsync(bool fullMeasurements, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// Strokes are deleted by their Guid id.
        /// </summary>
        Task DeleteStrokeAsync(Guid strokeId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<string> PostTicket(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// SubscribeToData and DisconnectAsync report their outcome as a bool. Unlike the other
        /// calls, they take no cancellation token or API version.
        /// </summary>
        Task<bool> SubscribeToData();
        Task<bool> DisconnectAsync();
        Task<Activity> CreateActivityAsync(string activityKind, string activityType, string description, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Invitation>> GetIncomingInvitationsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Invitation>> GetOutgoingInvitationsAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        #region To be removed

        [Obsolete("use SubscribeToDynamicBayMeasurements")]
        Task SubscribeToDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        [Obsolete("use UnsubscribeFromDynamicBayMeasurements")]
        Task UnsubscribeFromDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// These mirror the ISessionApi pair, without the Session and connection id arguments.
        /// </summary>
        Task SubscribeToDynamicBayMeasurements(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task UnsubscribeFromDynamicBayMeasurements(CancellationToken cancellationToken = default, string apiVersion = "1.0");

        [Obsolete("Use SetTarget on Activity")]
        Task SetTargetAsync(Target target, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        [Obsolete("Use SetClubs on Activity")]
        Task SetClubAsync(Club club, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        #endregion
    }

    /// <summary>
    /// A callback interface with one void method per pushed event.
    /// </summary>
    public interface ISessionMessageHandler
    {
        void HandleMeasurement(StrokeMessage evt);
        void HandleLiveTrajectory(LiveTrajectoryMessage ltMsg);
        void HandleDynamicBayLaunchMeasurement(DynamicBayLaunchMeasurementMessage msg);
        /// <summary>
        /// The final dynamic bay measurement arrives as a StrokeMessage, the same type
        /// HandleMeasurement receives.
        /// </summary>
        void HandleDynamicBayFinalMeasurement(StrokeMessage msg);
        void HandleSessionExpiring(SessionExpiringEventArgs args);
        void HandleSessionEnded(SessionEndedEventArgs args);
        /// <summary>
        /// Connection and session events carry event args. HandleWebsocketClosed takes no
        /// arguments, and HandleWebsocketError receives the Exception.
        /// </summary>
        void HandleWebsocketConnected(SessionWebsocketConnectedEventArgs args);
        void HandleWebsocketClosed();
        void HandleWebsocketError(Exception exception);
    }
}
