/*
 * Declares the sending of a simulated shot request. Here apiVersion comes before the cancellation
 * token, the reverse of the other APIs, so positional arguments must follow this order.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ISimulatorApi : IApiBase, System.IDisposable
    {
        Task SimulateShotAsync(SimulateShotRequest request, ILogin login = null, string apiVersion = "1.0", CancellationToken cancellationToken = default);
    }
}
