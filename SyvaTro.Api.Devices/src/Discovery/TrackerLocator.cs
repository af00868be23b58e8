/*
 * Keeps an older discovery entry point that delegates to SimpleServiceDiscovery, collecting every
 * reported location into an array while also passing each one to the optional callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.Api.Devices.Discovery
{
    public static class TrackerLocator
    {

        [Obsolete("Use SimpleServiceDiscovery.SearchAsync() instead")]
        public static async Task<string[]> SearchAsync(
            string deviceType = "urn:schemas-upnp-org:device:SyvaTro:1",
            Action<string> callback = null,
            CancellationToken token = default // time to search for trackers
        )
        {
            var devices = new List<string>();
            // With the default token, every search round runs before the array is returned.
            await SimpleServiceDiscovery.SearchAsync(d =>
               {
                   devices.Add(d);
                   callback?.Invoke(d);
               },
               deviceType,
               token);

            return devices.ToArray();
        }
    }
}
