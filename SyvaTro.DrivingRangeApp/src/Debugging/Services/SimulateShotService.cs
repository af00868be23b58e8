/*
 * Wraps one site-service shot simulation between two events. The started event is published before
 * the request. The ended event is published after the request completes, whether it succeeds or
 * throws, so listeners can always pair the two.
 */
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Debugging.Services
{
    /// <summary>
    /// Sends the request through the site service, between a started and an ended event.
    /// </summary>
    public class SimulateShotService : ISimulateShotService
    {
        private readonly ISiteService _siteService;
        private readonly IQuavitoEventService _eventService;

        public SimulateShotService(ISiteService siteService, IQuavitoEventService eventService)
        {
            _siteService = siteService;
            _eventService = eventService;
        }

        public async Task SimulateShotOnSiteServer(SimulateShotRequest request)
        {
            _eventService.GetEvent<SimulateShotStartedEvent>().Publish();
            try
            {
                // Because of ConfigureAwait(false), the code after the await, including the ended
                // event, may run on a thread-pool thread rather than the caller's context.
                await _siteService.SimulateShot(request).ConfigureAwait(false);
            }
            finally
            {
                // The finally block publishes the ended event even on failure, and any exception
                // from SimulateShot still reaches the caller.
                _eventService.GetEvent<SimulateShotEndedEvent>().Publish();
            }
        }
    }
}
