/*
 * Implements the simulator interface with empty members, so callers can call these members in any
 * order and awaiting a shot resumes at once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    /// <summary>
    /// Shot simulation that does nothing, so a simulated shot produces no messages from this class.
    /// </summary>
    public class DemoSimulatorApi : ISimulatorApi
    {
        #region Implementation of IDisposable

        /// <summary>
        /// No resources are held, so repeated calls are harmless.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Implementation of ISimulatorApi
        
        public Task SimulateShotAsync(SimulateShotRequest request, ILogin login = null, 
                                      string apiVersion = "1.0",
                                      CancellationToken cancellationToken = new CancellationToken())
        {
            // The request, login, version and token are all ignored, and the task is already
            // completed, so awaiting it never waits or throws.
            return Task.CompletedTask;
        }

        #endregion


    }
}
