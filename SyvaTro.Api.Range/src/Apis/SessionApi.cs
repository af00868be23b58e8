/*
 * Drives a range session through hypermedia links. Session-level calls (end, keep-alive, ticket,
 * invitations, activity creation, measurement subscriptions, target and club selection) follow
 * named entries in a Session's Links. GetSessionAsync, GetSessionsAsync and the create calls use
 * entries in ApiInfo instead. A Session is therefore obtained from GetSessionAsync or
 * CreateSessionAsync first and then passed to the other methods. Calls use the login passed in, or
 * else the base class's LoginApi login; the obsolete target, club and bay-based session calls take
 * no login at all. List results go through GetAllItemsAsync rather than PerformAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Session;

namespace SyvaTro.Api.Range.Apis
{
    using Activity = Abstractions.Models.Activity.Activity;
    using Session = Abstractions.Models.Session.Session;

    class SessionApi : ApiBase, ISessionApi
    {
        /// <summary>
        /// The constructor can leave this null, yet the session lookup and create methods index its
        /// Links, so those methods need an ApiInfo to have been supplied.
        /// </summary>
        private ApiInfo ApiInfo { get; }

        public SessionApi(ILoginApi loginApi, ApiInfo apiInfo = null) : base(loginApi)
        {
            ApiInfo = apiInfo;
        }

        public Task EndSessionAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // The session must be non-null and expose an "endsession" link, since it is indexed
            // directly.
            var link = session.Links["endsession"];

            // PerformAsync without a type argument yields Task<string>, as PostTicket shows; here
            // that string is dropped by returning it as a plain Task.
            return link.PerformAsync(login ?? LoginApi.Login, null, cancellationToken, apiVersion);
        }

        public Task KeepAliveAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["keepalive"];

            return link.PerformAsync(login ?? LoginApi.Login, null, cancellationToken, apiVersion);
        }

        public Task<string> PostTicket(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["ticket"];

            // This uses the same untyped PerformAsync as EndSessionAsync, but the string result is
            // passed through to the caller as the ticket.
            return link.PerformAsync(login ?? LoginApi.Login, null, cancellationToken, apiVersion);
        }

        public Task<List<Invitation>> GetIncomingInvitationsAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["incoming_invitations"];

            // Incoming and outgoing invitations differ only in the link name; both gather their
            // results into a list through GetAllItemsAsync.
            return link.GetAllItemsAsync<Invitation>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Invitation>> GetOutgoingInvitationsAsync(Session session, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["outgoing_invitations"];

            return link.GetAllItemsAsync<Invitation>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<Activity> CreateActivityAsync(Session session, string activityKind, string activityType, string description, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["create_activity"];
            // An anonymous object serves as the body, so the three values need no dedicated
            // request model type.
            var request = new
            {
                kind = activityKind,
                type = activityType,
                description = description
            };

            return link.PerformAsync<Activity>(login ?? LoginApi.Login, request, cancellationToken, apiVersion);
        }

        public Task<Session> GetSessionAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["session"];

            return link.PerformAsync<Session>(login ?? LoginApi.Login, null, cancellationToken, apiVersion);
        }

        public Task<List<ActivitySession>> GetSessionsAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Sessions are listed through ApiInfo rather than through a session, so this works
            // without creating one first.
            var link = ApiInfo.Links["sessions"];

            return link.GetAllItemsAsync<ActivitySession>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<Session> CreateSessionAsync(ClientInfo clientInfo, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["create_session"];

            // The body is a Session with only ClientInfo set; bay, target and GPS location are set
            // only by the obsolete overloads.
            var session = new Session
            {
                ClientInfo = clientInfo
            };

            return link.PerformAsync<Session>(login ?? LoginApi.Login, session, cancellationToken, apiVersion);

        }

        [Obsolete("use SubscribeToDynamicBayMeasurements")]
        public Task SubscribeToDynamicBayLaunchMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Its replacement, SubscribeToDynamicBayMeasurements, posts the same kind of body to a
            // different session link.
            var link = session.Links["subscribe_dynamicbay_launch_measurements"];
            var request = new SubscribeToDynamicBayLaunchMeasurementsRequest
            {
                ConnectionId = wsConnectionId
            };

            return link.PerformAsync(login ?? LoginApi.Login, request, cancellationToken, apiVersion);
        }

        [Obsolete("use UnsubscribeFromDynamicBayMeasurements")]
        public Task UnsubscribeFromDynamicBayLaunchMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["unsubscribe_dynamicbay_launch_measurements"];
            var request = new UnsubscribeFromDynamicBayLaunchMeasurementsRequest
            {
                ConnectionId = wsConnectionId
            };

            return link.PerformAsync(login ?? LoginApi.Login, request, cancellationToken, apiVersion);
        }

        public Task SubscribeToDynamicBayMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["subscribe_dynamicbay_measurements"];
            // The current subscribe call reuses the Launch request type from the obsolete method.
            // Only the link name differs, so both send the same connection id body.
            var request = new SubscribeToDynamicBayLaunchMeasurementsRequest
            {
                ConnectionId = wsConnectionId
            };

            return link.PerformAsync(login ?? LoginApi.Login, request, cancellationToken, apiVersion);
        }

        public Task UnsubscribeFromDynamicBayMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["unsubscribe_dynamicbay_measurements"];
            // Unsubscribe follows the same pattern: the older request type goes to the
            // unsubscribe_dynamicbay_measurements link.
            var request = new UnsubscribeFromDynamicBayLaunchMeasurementsRequest
            {
                ConnectionId = wsConnectionId
            };

            return link.PerformAsync(login ?? LoginApi.Login, request, cancellationToken, apiVersion);
        }

        [Obsolete("Use SetTarget on Activity")]
        public Task SetTargetAsync(Session session, Target target, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["select_target"];

            // A null target sends a null TargetId instead of throwing, and a null club in
            // SetClubAsync behaves the same way.
            var request = new SelectTargetRequest
            {
                TargetId = target?.Id
            };

            return link.PerformAsync(LoginApi.Login, request, cancellationToken, apiVersion);
        }

        [Obsolete("Use SetClub on Activity")]
        public Task SetClubAsync(Session session, Club club, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = session.Links["select_club"];

            var request = new SelectClubRequest
            {
                ClubId = club?.Id
            };

            return link.PerformAsync(LoginApi.Login, request, cancellationToken, apiVersion);
        }


        [Obsolete("Use CreateSession without bay and target")]
        public Task<Session> CreateSessionAsync(ClientInfo clientInfo, string bayId, string targetId, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Empty and whitespace-only bay ids throw ArgumentNullException, just as null does.
            // targetId is sent as given, including null.
            if (string.IsNullOrWhiteSpace(bayId))
            {
                throw new ArgumentNullException(nameof(bayId));
            }

            var link = ApiInfo.Links["create_session"];

            var request = new Session
            {
                BayId = bayId,
                TargetId = targetId,
                ClientInfo = clientInfo
            };

            return link.PerformAsync<Session>(LoginApi.Login, request, cancellationToken, apiVersion);
        }

        [Obsolete("Use CreateSession without bay and target")]
        public Task<Session> CreateBaySessionAsync(ClientInfo clientInfo, LatLon gpsLocation, string targetId, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // This variant identifies the bay by GPS position instead of bay id, so the location
            // is the one required value. It posts to the same create_session link.
            if(gpsLocation is null)
            {
                throw new ArgumentNullException(nameof(gpsLocation));
            }

            var link = ApiInfo.Links["create_session"];

            var request = new Session
            {
                GpsLocation = gpsLocation,
                TargetId = targetId,
                ClientInfo = clientInfo
            };

            return link.PerformAsync<Session>(LoginApi.Login, request, cancellationToken, apiVersion);
        }
    }
}
