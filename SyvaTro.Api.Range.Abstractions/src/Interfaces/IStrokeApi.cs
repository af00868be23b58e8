/*
 * Lists and deletes the strokes of a session; since it is disposable, whoever creates it disposes
 * it once done.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models.Session;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IStrokeApi : IApiBase, IDisposable
    {
        /// <summary>
        /// Every call accepts a cancellation token and an API version that defaults to "1.0".
        /// </summary>
        Task<List<Stroke>> GetStrokesAsync(Session session, bool fullMeasurements, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task DeleteStrokeAsync(Session session, Guid strokeId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
