/*
 * Stroke API that holds no strokes. Fetching completes with null and deleting completes at once
 * with no effect.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Session;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class DemoStrokeApi : IStrokeApi
    {
        #region Implementation of IDisposable

        public void Dispose()
        {
        }

        #endregion

        #region Implementation of IStrokeApi

        public Task<List<Stroke>> GetStrokesAsync(Session session, bool fullMeasurements, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // Callers get null rather than an empty list.
            return Task.FromResult<List<Stroke>>(null);
        }

        public Task DeleteStrokeAsync(Session session, Guid strokeId, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.CompletedTask;
        }

        #endregion
    }
}
