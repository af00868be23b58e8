/*
 * Starts cancellable stroke listening for one bay and stops it on request; OnStrokeIncoming
 * carries plain EventArgs, so handlers must get the stroke data elsewhere.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Services
{
    public interface IKioskStrokeService
    {
        event EventHandler OnStrokeIncoming;
        Task StartListeningForStrokes(Bay bay, CancellationToken cancellationToken = default);
        Task StopListeningForStrokes();
    }
}
