/*
 * Implements IPinServerService with Restart and Stop methods that ignore the token and return an
 * already completed task, so awaiting either finishes at once.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class NullPinServerService : IPinServerService
    {
        public Task Restart(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        public Task Stop(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }
    }
}
