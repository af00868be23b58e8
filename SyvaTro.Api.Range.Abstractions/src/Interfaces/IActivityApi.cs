/*
 * Contract for activity operations: sending messages, ending or leaving an activity, setting its
 * target, club and player, adding bays, and reading sessions, strokes, messages and activity
 * lists. Every method returns a Task and accepts a CancellationToken and an apiVersion string that
 * defaults to "1.0". Each also takes an optional ILogin that defaults to null. The interface
 * extends IApiBase and IDisposable, so implementations must also meet those contracts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IActivityApi : IApiBase, IDisposable
    {
        /// <summary>
        /// In this loose-argument form only the activity, the message and persistToEventLog must be
        /// given; correlationId and targetBayIds may be left null.
        /// </summary>
        Task SendActivityMessageAsync(
            Activity activity,
            object message,
            bool persistToEventLog,
            string correlationId = null,
            IEnumerable<string> targetBayIds = null,
            ILogin login = null,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        /// <summary>
        /// Overload that takes a SendActivityMessageRequest object in place of the loose message
        /// arguments of the overload above.
        /// </summary>
        Task SendActivityMessageAsync(
            Activity activity,
            SendActivityMessageRequest request,
            ILogin login = null,
            CancellationToken cancellationToken = default,
            string apiVersion = "1.0");
        Task EndActivityAsync(Activity activity, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task LeaveActivityAsync(Activity activity, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task SetTargetAsync(Activity activity, Target target, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task SetClubAsync(Activity activity, Club club, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// Takes an ActivityBay, the same type AddBayAsync returns, together with a session id
        /// string.
        /// </summary>
        Task SetPlayerAsync(ActivityBay activityBay, string sessionId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<ActivityBay> AddBayAsync(Activity activity, string bayId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<ActivitySession>> GetSessionsAsync(Activity activity, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Stroke>> GetStrokesAsync(Activity activity, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<ActivityMessage>> GetMessagesAsync(Activity activity, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// GetActivitiesAsync and GetRecentActivitiesAsync take no filter or paging arguments and
        /// return a plain List rather than a paginated response.
        /// </summary>
        Task<List<Activity>> GetActivitiesAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Activity>> GetRecentActivitiesAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
