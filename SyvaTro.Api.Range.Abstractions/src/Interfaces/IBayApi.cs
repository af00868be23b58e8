/*
 * Contract for bay operations: editing and deleting bays, associating a player with a bay within
 * an activity, setting the current player, and reading all, fixed, dynamic or single bays. It
 * extends IApiBase and IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IBayApi : IApiBase, IDisposable
    {
        /// <summary>
        /// EditBayAsync and DeleteBayAsync take only the Bay, with no cancellation token, login or
        /// apiVersion, so these two calls cannot be cancelled through this signature.
        /// </summary>
        Task EditBayAsync(Bay bay);
        Task DeleteBayAsync(Bay bay);
        Task AssociatePlayerWithBayAsync(Bay bay, string playerId, string activityId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task SetCurrentPlayerAsync(Bay bay, string playerId, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Bay>> GetBaysAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Bay>> GetFixedBaysAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<List<Bay>> GetDynamicBaysAsync(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<Bay> GetBayAsync(string bayId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
