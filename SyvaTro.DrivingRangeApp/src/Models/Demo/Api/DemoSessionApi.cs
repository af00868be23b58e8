/*
 * Implements ISessionApi in memory, keeping sessions and the current activity as local state
 * instead of calling a server. A call without a login creates or returns the single current
 * session. A call with a login creates one guest session per login. Each new session is attached
 * to a token item of the DemoRangeClient. Ending, keep-alive and invitation calls complete at
 * once; launch subscriptions only toggle a flag; several other members throw
 * NotSupportedException. GetActivityEventActivity needs CreateActivityAsync to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.Api.Range.Abstractions.Models.Session;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    public class DemoSessionApi : ISessionApi
    {
        private readonly DemoRangeClient _demoRangeClient;

        public DemoSessionApi(DemoRangeClient demoRangeClient)
        {
            _demoRangeClient = demoRangeClient;
        }

        public Session CurrentSession { get; private set; }
        public Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Keyed by the ILogin object, so lookups use that type's equality.
        /// </summary>
        public Dictionary<ILogin, Session> GuestSessions { get; } = new Dictionary<ILogin, Session>();

        public bool SubscribedToDynamicBayLaunchMeasurements { get; set; }

        public Task EndSessionAsync(Session session, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // A known login removes only its guest session. Any other call, including one with an
            // unknown login, clears the current session and activity.
            if (login != null && GuestSessions.ContainsKey(login))
            {
                GuestSessions.Remove(login);
            }
            else
            {
                CurrentSession = null;
                CurrentActivity = null;
            }

            return Task.CompletedTask;
        }

        public Task KeepAliveAsync(Session session, ILogin login = null,
            CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.CompletedTask;
        }

        public Task<List<Invitation>> GetIncomingInvitationsAsync(Session session, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.FromResult(new List<Invitation>());
        }

        public async Task<Activity> CreateActivityAsync(Session session, string activityKind, string activityType, string description,
            ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // The new activity replaces any earlier one and is visible through CurrentActivity
            // during the delay below.
            CurrentActivity = new Activity
            {
                Id = Guid.NewGuid().ToString(),
                Type = activityType,
                Kind = activityKind,
                Players = new List<ActivityPlayer>(),
                CreatedAt = DateTimeOffset.Now
            };

            await Task.Delay(TimeSpan.FromSeconds(1));

            return CurrentActivity;
        }

        public Task<Session> CreateSessionAsync(ClientInfo clientInfo, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            if (login == null)
            {
                // Repeated calls without a login return the same session; the clientInfo passed in
                // later calls is not used.
                if (CurrentSession == null)
                {
                    CurrentSession = new Session
                    {
                        ClientInfo = clientInfo,
                        HasStarted = true,
                        SessionId = Guid.NewGuid().ToString(),
                        StartedAt = DateTimeOffset.Now,
                    };

                    // The current session goes to the first token item, whatever its token is.
                    var firstItem = _demoRangeClient.TokenItems.FirstOrDefault();
                    if (firstItem != null)
                    {
                        firstItem.Session = CurrentSession;
                    }
                }

                return Task.FromResult(CurrentSession);
            }
            else if (!GuestSessions.ContainsKey(login))
            {
                var session = new Session
                {
                    ClientInfo = clientInfo,
                    HasStarted = true,
                    SessionId = Guid.NewGuid().ToString(),
                    StartedAt = DateTimeOffset.Now,
                };
                
                GuestSessions.Add(login, session);

                // The guest session is linked to the item whose access token equals the login's
                // token. If none matches, the session lives only in GuestSessions.
                var tokenItem = _demoRangeClient.TokenItems.FirstOrDefault(i => i.TemporaryToken.AccessToken == login.Token);
                if (tokenItem != null)
                {
                    tokenItem.Session = session;
                }
            }

            // Reached for both a new and an existing login; an existing guest session is returned
            // unchanged.
            return Task.FromResult(GuestSessions[login]);
        }

        public Task<Session> GetSessionAsync(ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // Always returns the current session, even when a guest login is passed.
            return Task.FromResult(CurrentSession);
        }

        public Task SubscribeToDynamicBayLaunchMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // Only records the flag; no messages are produced here.
            SubscribedToDynamicBayLaunchMeasurements = true;
            return Task.CompletedTask;
        }

        public Task UnsubscribeFromDynamicBayLaunchMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            SubscribedToDynamicBayLaunchMeasurements = false;
            return Task.CompletedTask;
        }

        public Task SubscribeToDynamicBayMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task UnsubscribeFromDynamicBayMeasurements(Session session, string wsConnectionId, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public ActivityEventActivity GetActivityEventActivity()
        {
            // Requires CurrentActivity to be set, which it is not before CreateActivityAsync or
            // after EndSessionAsync has cleared it.
            return new ActivityEventActivity { Id = CurrentActivity.Id, Type = CurrentActivity.Type, Kind = CurrentActivity.Kind };
        }

        public Task<String> PostTicket(Session session, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(),string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<List<Invitation>> GetOutgoingInvitationsAsync(
          Session session,
          ILogin login = null,
          CancellationToken cancellationToken = default(CancellationToken),
          string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<List<ActivitySession>> GetSessionsAsync(
          ILogin login = null,
          CancellationToken cancellationToken = default(CancellationToken),
          string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task SetTargetAsync(
          Session session,
          Target target,
          CancellationToken cancellationToken = default(CancellationToken),
          string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task SetClubAsync(
          Session session,
          Club club,
          CancellationToken cancellationToken = default(CancellationToken),
          string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<Session> CreateSessionAsync(
          ClientInfo clientInfo,
          string bayId,
          string targetId,
          CancellationToken cancellationToken = default(CancellationToken),
          string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<Session> CreateBaySessionAsync(
          ClientInfo clientInfo,
          LatLon gpsLocation,
          string targetId,
          CancellationToken cancellationToken = default(CancellationToken),
          string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        #region IDisposable Support

        public void Dispose()
        {
        }

        #endregion

    }
}
