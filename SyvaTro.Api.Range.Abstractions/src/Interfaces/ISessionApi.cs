/*
 * Declares the session calls: creating or fetching a session, keeping it alive, ending it, posting
 * a ticket, creating activities, listing invitations, and subscribing a websocket connection to
 * dynamic bay measurements. Most calls take the Session they act on plus an optional ILogin,
 * cancellation token and API version that defaults to "1.0". Several members are marked obsolete
 * and name their replacements. The two in the To be removed region require a target id and either
 * a bay id or a GPS location.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using System;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Activity;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ISessionApi : IApiBase, IDisposable
    {
        Task EndSessionAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task KeepAliveAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<string> PostTicket(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Invitation>> GetIncomingInvitationsAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Invitation>> GetOutgoingInvitationsAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<Activity> CreateActivityAsync(Session session, string activityKind, string activityType, string description, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// GetSessionAsync takes no Session, only an optional login. GetSessionsAsync returns
        /// ActivitySession entries rather than Session.
        /// </summary>
        Task<Session> GetSessionAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<ActivitySession>> GetSessionsAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// A call passing only ClientInfo, or ClientInfo with named optional arguments, binds to
        /// this overload.
        /// </summary>
        Task<Session> CreateSessionAsync(ClientInfo clientInfo, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// The obsolete launch pair and its replacement pair take identical parameters. Each needs
        /// the wsConnectionId of the websocket being subscribed or unsubscribed.
        /// </summary>
        [Obsolete("use SubscribeToDynamicBayMeasurements")]
        Task SubscribeToDynamicBayLaunchMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        [Obsolete("use UnsubscribeFromDynamicBayMeasurements")]
        Task UnsubscribeFromDynamicBayLaunchMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// A connection subscribed here is unsubscribed by passing the same session and
        /// wsConnectionId to the call below.
        /// </summary>
        Task SubscribeToDynamicBayMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task UnsubscribeFromDynamicBayMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// These two obsolete setters take no ILogin, unlike the rest of this interface.
        /// </summary>
        [Obsolete("Use SetTarget on Activity")]
        Task SetTargetAsync(Session session, Target target, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        [Obsolete("Use SetClubs on Activity")]
        Task SetClubAsync(Session session, Club club, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        #region To be removed

        /// <summary>
        /// This overload is reached only when bayId and targetId are supplied, because neither has
        /// a default.
        /// </summary>
        [Obsolete("Use CreateSession without bay and target")]
        Task<Session> CreateSessionAsync(ClientInfo clientInfo, string bayId, string targetId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// This variant takes a LatLon position in place of a bay id.
        /// </summary>
        [Obsolete("Use CreateSession without bay and target")]
        Task<Session> CreateBaySessionAsync(ClientInfo clientInfo, LatLon gpsLocation, string targetId, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        #endregion
    }
}
