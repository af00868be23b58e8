/*
 * Stands in for the cloud activity service in demo mode, holds no state and answers every call at
 * once without I/O. Queries for an activity page, asset models or asset downloads complete with
 * null. Message and stroke queries complete with a fresh empty list. Delete and Dispose do
 * nothing. Callers need null checks for the first group but can enumerate the second directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Assets;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    public class DemoCloudActivityApi : ICloudActivityApi
    {
        /// <summary>
        /// Paging and filter arguments are ignored, and the result is null rather than an empty
        /// page.
        /// </summary>
        public Task<PaginatedResponse<Activity>> GetActivitiesAsync(int pageSize = 25, int page = 1, string[] kindFilter = null, string[] typeFilter = null, bool includeDeleted = false, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0") => Task.FromResult<PaginatedResponse<Activity>>(null);

        public Task DeleteActivityAsync(Activity activity, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0") => Task.CompletedTask;

        public Task<List<AssetModel>> GetAssetModelsAsync(Activity activity, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult<List<AssetModel>>(null);

        /// <summary>
        /// Both DownloadAssetAsync overloads give a null stream, so there is nothing to read or
        /// dispose.
        /// </summary>
        public Task<Stream> DownloadAssetAsync(Activity activity, string type, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult<Stream>(null);

        public Task<Stream> DownloadAssetAsync(string siteId, string type, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult<Stream>(null);

        /// <summary>
        /// Returns a new empty list on each call, whatever the activity or page size.
        /// </summary>
        public Task<List<ActivityMessage>> GetMessagesAsync(Activity activity, int pageSize = 100, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult(new List<ActivityMessage>());

        public Task<List<Stroke>> GetStrokesAsync(Activity activity, int pageSize = 100, bool excludeMeasurements = false, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0") => Task.FromResult(new List<Stroke>());

        public void Dispose()
        {
        }
    }
}
