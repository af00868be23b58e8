/*
 * Declares a single asynchronous operation that sends a support email.
 */
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface ISupportService
    {
        Task SendSupportEmail();
    }
}
