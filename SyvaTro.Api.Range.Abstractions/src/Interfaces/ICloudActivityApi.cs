/*
 * Cloud-side activity contract: reading an activity's strokes and messages, listing or deleting
 * activities, and listing or downloading an activity's assets. It extends IApiBase and
 * IDisposable, and every method defaults apiVersion to "1.0".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Assets;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ICloudActivityApi : IApiBase, IDisposable
    {
        /// <summary>
        /// pageSize defaults to 100 and excludeMeasurements to false; the result is a plain List
        /// rather than a PaginatedResponse, so no paging metadata is returned.
        /// </summary>
        Task<List<Stroke>> GetStrokesAsync(
           Activity activity,
           int pageSize = 100,
           bool excludeMeasurements = false,
           CancellationToken cancellationToken = default,
           string apiVersion = "1.0");
        Task<List<ActivityMessage>> GetMessagesAsync(
            Activity activity,
            int pageSize = 100,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        /// <summary>
        /// Unlike the stroke and message calls, this returns a PaginatedResponse; it defaults to
        /// page 1 with a page size of 25, and both filters default to null.
        /// </summary>
        Task<PaginatedResponse<Activity>> GetActivitiesAsync(
            int pageSize = 25,
            int page = 1,
            string[] kindFilter = null,
            string[] typeFilter = null,
            bool includeDeleted = false,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");

        Task DeleteActivityAsync(Activity activity, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<List<AssetModel>> GetAssetModelsAsync(
            Activity activity,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");

        Task<Stream> DownloadAssetAsync(
            Activity activity,
            string type,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");

        /// <summary>
        /// Second DownloadAssetAsync overload, keyed by a site id string instead of an Activity; a
        /// literal null as the first argument fits both overloads and will not compile without a
        /// cast.
        /// </summary>
        Task<Stream> DownloadAssetAsync(
            string siteId,
            string type,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
    }
}
