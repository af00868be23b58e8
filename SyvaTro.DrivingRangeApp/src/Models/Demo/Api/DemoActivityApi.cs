/*
 * Simulates the range activity API for demo mode without HTTP calls. The current activity comes
 * from the shared DemoRangeClient's session API, and events are pushed to the client's token-item
 * web sockets. Setting the target or club only records it on this object, and only while the
 * session API has a current activity. Ending the activity clears both and sends an
 * ActivityEndedEvent to the host's socket. Generic activity messages are broadcast to every token
 * item after a fixed delay, and seven other interface members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    /// <summary>
    /// Keeps no activity list of its own; each call reads DemoSessionApi.CurrentActivity on the
    /// shared client, so the session API decides whether an activity exists.
    /// </summary>
    public class DemoActivityApi : IActivityApi
    {
        /// <summary>
        /// Source of the session API, the host lookup and the token items whose sockets receive the
        /// messages.
        /// </summary>
        private readonly DemoRangeClient _demoRangeClient;

        /// <summary>
        /// The setters are private, so only SetTargetAsync and SetClubAsync assign these, and
        /// EndActivityAsync resets both to null.
        /// </summary>
        public Target CurrentTarget { get; private set; }
        public Club CurrentClub { get; private set; }
        
        public DemoActivityApi(DemoRangeClient demoRangeClient)
        {
            _demoRangeClient = demoRangeClient;
        }

        /// <inheritdoc />
        public Task<List<Activity>> GetActivitiesAsync(
            ILogin login = null, 
            CancellationToken cancellationToken = default,  
            string apiVersion = "1.0")
        {
            // Completes with a null list, not an empty one as GetRecentActivitiesAsync does, so
            // callers must check for null.
            return Task.FromResult<List<Activity>>(null);
        }

        /// <inheritdoc />
        public Task<List<Activity>> GetRecentActivitiesAsync(
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            return Task.FromResult(new List<Activity>());
        }

 
        /// <inheritdoc />
        public async Task EndActivityAsync(
            Activity activity, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            // Cleared before the activity check, so the club and target are reset even when the
            // call then fails with NotFound.
            CurrentClub = null;
            CurrentTarget = null;
            
            if (_demoRangeClient.DemoSessionApi.CurrentActivity == null)
            {
                // Thrown inside an async method, so it faults the returned task instead of
                // escaping synchronously; it uses the same status and method as the Set calls.
                throw new ApiRequestException(HttpStatusCode.NotFound, string.Empty, string.Empty, HttpMethod.Post, null);
            }
            
            // The event's identity comes from the session's current activity, not from the
            // activity argument; each call gets a fresh GUID event id and the local time as its
            // timestamp.
            var msg = new ActivityMessage
            {
                Type = "ActivityEndedEvent",
                Payload = JToken.FromObject(new ActivityEndedEventArgs
                {
                    Activity = new ActivityEventActivity
                    {
                        Id = _demoRangeClient.DemoSessionApi.CurrentActivity.Id,
                        Type = _demoRangeClient.DemoSessionApi.CurrentActivity.Type,
                        Kind = _demoRangeClient.DemoSessionApi.CurrentActivity.Kind
                    },
                    Reason = "Explicit",
                    EventId = Guid.NewGuid().ToString(),
                    EventTimestamp = DateTimeOffset.Now,
                })
            };

            var host = await _demoRangeClient.FindHost();
            
            // Only the host's socket is notified, unlike SendActivityMessageAsync, which reaches
            // every token item; if the host has no socket, the event is dropped and the task still
            // completes normally.
            host.TokenItem.WebSocket?.SendActivityMessage(msg);
        }

        /// <inheritdoc />
        public async Task SendActivityMessageAsync( 
            Activity activity, 
            object message, 
            bool persistToEventLog, 
            string correlationId = null, 
            IEnumerable<string> targetBayIds = null, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            // Just forward to all registered sockets device
            if (message is not ActivityMessage msg)
            {
                // Any other message type completes at once, with no delay and nothing sent.
                return;
            }

            // The delay comes before the broadcast, so sockets receive the message about 500 ms
            // after the call.
            await Task.Delay(500); // Demo delay
            // Broadcasts to every registered token item. Any item without a WebSocket is skipped.
            _demoRangeClient.TokenItems.ForEach(i => i.WebSocket?.SendActivityMessage(msg));
        }
        
        /// <inheritdoc />
        public Task SetTargetAsync(
            Activity activity, 
            Target target, 
            ILogin login = null, 
            CancellationToken cancellationToken = default,  
            string apiVersion = "1.0")
        {
            // Returns a faulted task rather than throwing, so the NotFound error surfaces only
            // when the caller awaits.
            if (_demoRangeClient.DemoSessionApi.CurrentActivity == null)
            {
                return Task.FromException(new ApiRequestException(HttpStatusCode.NotFound, string.Empty, string.Empty, HttpMethod.Post, null));
            }

            // Only remembered here; nothing is sent to sockets, and EndActivityAsync clears it
            // again.
            CurrentTarget = target;

            return Task.CompletedTask;
        }

        /// <inheritdoc />
    
        public Task SetClubAsync(
            Activity activity, 
            Club club, 
            ILogin login = null, 
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0")
        {
            if (_demoRangeClient.DemoSessionApi.CurrentActivity == null)
            {
                // Same rule as SetTargetAsync: a club is stored only while the session has a
                // current activity, otherwise the returned task faults with NotFound.
                return Task.FromException(new ApiRequestException(HttpStatusCode.NotFound, string.Empty, string.Empty, HttpMethod.Post, null));
            }

            CurrentClub = club;
            
            return Task.CompletedTask;
        }
        
        public Task SendActivityMessageAsync( 
            Activity activity, 
            SendActivityMessageRequest request, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task LeaveActivityAsync( 
            Activity activity, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task SetPlayerAsync( 
            ActivityBay activityBay, 
            string sessionId, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<ActivityBay> AddBayAsync( 
            Activity activity, 
            string bayId, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<List<ActivitySession>> GetSessionsAsync( 
            Activity activity, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<List<Stroke>> GetStrokesAsync( 
            Activity activity, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public Task<List<ActivityMessage>> GetMessagesAsync( 
            Activity activity, 
            ILogin login = null, 
            CancellationToken cancellationToken = default, 
            string apiVersion = "1.0")
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
        }
    }
}
