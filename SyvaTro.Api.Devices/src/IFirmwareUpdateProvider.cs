/*
 * Contract for fetching the newest firmware release of a model type, asynchronously.
 */
using System.Threading.Tasks;

namespace SyvaTro.Api.Devices
{
    public interface IFirmwareUpdateProvider
    {
        Task<FirmwareRelease> GetLatest(string modelType = "TMA3B");
    }
}
