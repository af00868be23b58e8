/*
 * Performs activity operations by following hypermedia links carried on Activity, ActivityBay and
 * ApiInfo objects rather than building URLs. Each method looks up one named link and chooses the
 * login to use. It then hands the request body, cancellation token and API version to the link's
 * PerformAsync or GetAllItemsAsync extension. Calls on a specific activity need an Activity
 * obtained earlier, for example from GetActivitiesAsync, because the links come from that object.
 * A login passed by the caller takes precedence over the shared login of the ILoginApi given to
 * the constructor.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Assets;

namespace SyvaTro.Api.Range.Apis
{
    internal class ActivityApi : ApiBase, IActivityApi
    {
        /// <summary>
        /// Source of the root links read by GetActivitiesAsync and GetRecentActivitiesAsync. The
        /// constructor accepts null, but those two methods read ApiInfo.Links, so they need an
        /// instance.
        /// </summary>
        private ApiInfo ApiInfo { get; }

        public ActivityApi(ILoginApi loginApi, ApiInfo apiInfo = null) : base(loginApi)
        {
            ApiInfo = apiInfo;
        }

        /// <summary>
        /// Convenience overload that packs the separate arguments into a
        /// SendActivityMessageRequest, taking ActivityId from activity.Id. It delegates to the
        /// request overload, so both paths use the same post_message link.
        /// </summary>
        public Task SendActivityMessageAsync(Activity activity, object message, bool persistToEventLog, string correlationId = null, IEnumerable<string> targetBayIds = null,
            ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            return SendActivityMessageAsync(activity, new SendActivityMessageRequest()
            {
                ActivityId = activity.Id,
                CorrelationId = correlationId,
                Message = message,
                PersistToEventLog = persistToEventLog,
                TargetBayIds = targetBayIds
            }, login, cancellationToken, apiVersion);
        }

        public Task SendActivityMessageAsync(Activity activity, SendActivityMessageRequest request, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // The destination is the activity's post_message link; the request's ActivityId plays
            // no part in choosing it.
            var link = activity.Links["post_message"];
            return link.PerformAsync(login ?? LoginApi.Login, request, cancellationToken, apiVersion);
        }

        public Task EndActivityAsync(Activity activity, ILogin login = null, CancellationToken cancellationToken = default,
            string apiVersion = "1.0")
        {
            var link = activity.Links["end_activity"];
            return link.PerformAsync(login ?? LoginApi.Login, null, cancellationToken, apiVersion);
        }

        public Task LeaveActivityAsync(Activity activity, ILogin login = null, CancellationToken cancellationToken = default,
            string apiVersion = "1.0")
        {
            var link = activity.Links["leave_activity"];
            return link.PerformAsync(login ?? LoginApi.Login, null, cancellationToken, apiVersion);
        }

        public Task SetTargetAsync(Activity activity, Target target, ILogin login = null, CancellationToken cancellationToken = default,
            string apiVersion = "1.0")
        {
            var link = activity.Links["target"];
            // A null target is not rejected: target?.Id leaves TargetId null in the request that
            // is sent.
            return link.PerformAsync(login ?? LoginApi.Login, new SelectTargetRequest
            {
                TargetId = target?.Id
            }, cancellationToken, apiVersion);
        }

        public Task SetClubAsync(Activity activity, Club club, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = activity.Links["club"];
            // As with SetTargetAsync, a null club sends a request whose ClubId is null.
            return link.PerformAsync(login ?? LoginApi.Login, new SelectClubRequest
            {
                ClubId = club?.Id
            }, cancellationToken, apiVersion);
        }

        public Task SetPlayerAsync(ActivityBay activityBay, string sessionId, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = activityBay.Links["select_player"];
            // The body is the bare session id string, whereas BayApi.SetCurrentPlayerAsync sends
            // an object with a sessionId property. This link belongs to the ActivityBay, not to
            // the Activity.
            return link.PerformAsync(login ?? LoginApi.Login, sessionId, cancellationToken, apiVersion);
        }

        public Task<ActivityBay> AddBayAsync(Activity activity, string bayId, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = activity.Links["add_bay"];
            // Unlike the other activity calls, this one is typed and returns the ActivityBay read
            // from the add_bay response. The body is the bay id string itself.
            return link.PerformAsync<ActivityBay>(login ?? LoginApi.Login, bayId, cancellationToken, apiVersion);
        }

        public Task<List<ActivitySession>> GetSessionsAsync(Activity activity, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = activity.Links["sessions"];
            // Sessions, strokes and messages share one pattern: read a collection link from the
            // activity and let GetAllItemsAsync produce the List.
            return link.GetAllItemsAsync<ActivitySession>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Stroke>> GetStrokesAsync(Activity activity, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = activity.Links["strokes"];
            return link.GetAllItemsAsync<Stroke>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<ActivityMessage>> GetMessagesAsync(Activity activity, ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Messages are read through the link keyed events, not messages.
            var link = activity.Links["events"];
            return link.GetAllItemsAsync<ActivityMessage>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Activity>> GetActivitiesAsync(ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Reads the root activities link from ApiInfo, so this works without any Activity in
            // hand.
            var link = ApiInfo.Links["activities"];
            return link.GetAllItemsAsync<Activity>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task<List<Activity>> GetRecentActivitiesAsync(ILogin login = null,
            CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            var link = ApiInfo.Links["recent_activities"];
            return link.GetAllItemsAsync<Activity>(login ?? LoginApi.Login, cancellationToken, apiVersion);
        }
    }
}
