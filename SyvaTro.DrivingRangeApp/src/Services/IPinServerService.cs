/*
 * Controls a PIN server through cancellable Stop and Restart calls; no separate start call exists
 * here.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Services
{
    public interface IPinServerService
    {
        Task Stop(CancellationToken cancellationToken = default);
        Task Restart(CancellationToken cancellationToken = default);
    }
}
