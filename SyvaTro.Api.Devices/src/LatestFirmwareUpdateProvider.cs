/*
 * Merges several firmware providers and returns the release with the highest semantic version. Add
 * together with IEnumerable allows collection-initializer syntax. GetLatest queries every provider
 * at the same time and orders their answers by SemanticVersion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Data;

namespace SyvaTro.Api.Devices
{
    public class LatestFirmwareUpdateProvider : IFirmwareUpdateProvider, IEnumerable
    {
        private readonly List<IFirmwareUpdateProvider> _providers = new List<IFirmwareUpdateProvider>();

        public void Add(IFirmwareUpdateProvider provider)
        {
            _providers.Add(provider);
        }

        public async Task<FirmwareRelease> GetLatest(string modelType = "TMA3B")
        {
            var tasks = _providers.Select(p => p.GetLatest(modelType)).ToArray();
            // If any provider fails, WhenAll rethrows and the whole call fails. With no providers,
            // First throws InvalidOperationException.
            await Task.WhenAll(tasks);

            return tasks.Select(t => new
                {
                    Release = t.Result,
                    Version = SemanticVersion.Parse(t.Result.Version)
                })
                .OrderByDescending(x => x.Version)
                .Select(x => x.Release)
                .First();

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _providers.GetEnumerator();
        }
    }
}
