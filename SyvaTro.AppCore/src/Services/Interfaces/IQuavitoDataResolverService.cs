using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.Models.DataResolvers;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Resolves a path, file or resource uri to a data stream.
    /// </summary>
    public interface IQuavitoDataResolverService
    {
        Task<DataResolverResult> GetData(string path, DataResolverConfiguration configuration = null, CancellationToken token = default(CancellationToken));
    }
}
