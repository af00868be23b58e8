/*
 * Forwards activity, stroke, message, asset and site requests to the cloud client held by the
 * profile service, running each call through the inherited DefaultRetryPolicy with the caller's
 * cancellation token. The cloud client and its activity API are read again on every call, so a
 * change in the profile service is picked up by the next request. When no activity API is
 * available, the three read methods complete at once with a null result, while deletion returns a
 * faulted task.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ActivityService : BaseService, IActivityService
    {
        /// <summary>
        /// The only dependency; the cloud client and current profile are always read through it and
        /// never cached here.
        /// </summary>
        private readonly IProfileService _profileService;

        public ActivityService(IProfileService profileService)
        {
            _profileService = profileService;
        }

        /// <summary>
        /// Null while the profile service has no profile loaded.
        /// </summary>
        public string PlayerId => _profileService.Profile?.Id;

        public Task<PaginatedResponse<Activity>> GetActivitiesAsync(int pageSize = 50, int page = 1, string[] kindFilter = null, string[] typeFilter = null, bool includeDeleted = false, CancellationToken cancellationToken = default)
        {
            // Read per call rather than kept in a field, so a replaced cloud client is used
            // without rebuilding this service.
            var api = _profileService.CloudApi.ActivityApi;

            if (api == null)
            {
                // Callers get a null page, not an empty one, and must check for it.
                return Task.FromResult(default(PaginatedResponse<Activity>));
            }

            // The policy is given the caller's token and passes a token into the lambda as ct,
            // which is what reaches the API call.
            return DefaultRetryPolicy.ExecuteAsync(ct => api.GetActivitiesAsync(pageSize, page, kindFilter, typeFilter, includeDeleted, ct), cancellationToken);
        }

        public Task<List<Stroke>> GetStrokesAsync(Activity activity, CancellationToken cancellationToken = default)
        {
            var api = _profileService.CloudApi.ActivityApi;

            if (api == null)
            {
                return Task.FromResult(default(List<Stroke>));
            }

            return DefaultRetryPolicy.ExecuteAsync(ct => api.GetStrokesAsync(activity, 100, false, ct), cancellationToken);
        }

        public Task<List<ActivityMessage>> GetMessagesAsync(Activity activity, CancellationToken cancellationToken = default)
        {
            var api = _profileService.CloudApi.ActivityApi;

            if (api == null)
            {
                return Task.FromResult(default(List<ActivityMessage>));
            }

            return DefaultRetryPolicy.ExecuteAsync(ct => api.GetMessagesAsync(activity, 100, ct), cancellationToken);
        }

        public Task DeleteActivityAsync(Activity activity, CancellationToken cancellationToken = default)
        {
            var api = _profileService.CloudApi.ActivityApi;

            if (api == null)
            {
                // Unlike the read methods, a missing API shows up only when the task is awaited,
                // as a NullReferenceException whose message is "ActivityApi".
                return Task.FromException(new System.NullReferenceException("ActivityApi"));
            }

            return DefaultRetryPolicy.ExecuteAsync(ct => api.DeleteActivityAsync(activity, ct), cancellationToken);
        }

        /// <summary>
        /// Overload keyed by an activity; the next one asks for the same kind of asset by site id.
        /// </summary>
        public Task<Stream> DownloadAssetAsync(Activity activity, string type, CancellationToken cancellationToken = default)
        {
            var api = _profileService.CloudApi.ActivityApi;

            return DefaultRetryPolicy.ExecuteAsync(ct => api.DownloadAssetAsync(activity, type, ct), cancellationToken);
        }

        public Task<Stream> DownloadAssetAsync(string siteId, string type, CancellationToken cancellationToken = default)
        {
            var api = _profileService.CloudApi.ActivityApi;

            return DefaultRetryPolicy.ExecuteAsync(ct => api.DownloadAssetAsync(siteId, type, ct), cancellationToken);
        }

        /// <summary>
        /// Calls the cloud client directly rather than its ActivityApi.
        /// </summary>
        public Task<CloudSite> GetCloudSite(string siteId, CancellationToken cancellationToken = default)
        {
            var api = _profileService.CloudApi;

            return DefaultRetryPolicy.ExecuteAsync(ct => api.GetSiteAsync(siteId, ct), cancellationToken);
        }
    }
}
