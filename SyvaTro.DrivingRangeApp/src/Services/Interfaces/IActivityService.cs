/*
 * Reads a player's activities from the API page by page, then each activity's strokes and
 * messages; it can also delete an activity, download assets for an activity or a site id, and
 * fetch cloud site details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Activity retrieval from the api
    /// </summary>
    public interface IActivityService
    {
        /// <summary>
        /// The id of the user whose activities are being fetched
        /// </summary>
        string PlayerId { get; }

        /// <summary>
        /// Defaults ask for page 1 of 50 items with no kind or type filter and deleted activities
        /// left out; to load further results, raise page and keep pageSize the same.
        /// </summary>
        Task<PaginatedResponse<Activity>> GetActivitiesAsync(int pageSize = 50, int page = 1, string[] kindFilter = null, string[] typeFilter = null, bool includeDeleted = false, CancellationToken cancellationToken = default);

        Task<List<SyvaTro.Api.Range.Abstractions.Data.Stroke>> GetStrokesAsync(Activity activity, CancellationToken cancellationToken = default);

        Task<List<ActivityMessage>> GetMessagesAsync(Activity activity, CancellationToken cancellationToken = default);

        Task DeleteActivityAsync(Activity activity, CancellationToken cancellationToken = default);

        Task<Stream> DownloadAssetAsync(Activity activity, string type, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same asset download, but keyed by a site id instead of an activity, with the same type
        /// string.
        /// </summary>
        Task<Stream> DownloadAssetAsync(string siteId, string type, CancellationToken cancellationToken = default);

        Task<CloudSite> GetCloudSite(string siteId, CancellationToken cancellationToken = default);
    }
}
