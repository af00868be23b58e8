// Stands in for the Android Wi-Fi service (the Android views' WifiService): a console machine joins no range Wi-Fi,
// so connecting reports false and there is no Wi-Fi connection to describe.
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class WifiService : IWifiService
    {
        public WiFiLoggingHelper WiFiLoggingHelper { get; } = new WiFiLoggingHelper();

        public Task<bool> ConnectToRangeWifi(bool debug = false, CancellationToken cancellationToken = default)
        {
            WiFiLoggingHelper.UpdateTimer();
            WiFiLoggingHelper.IncrementCounter();
            return Task.FromResult(false);
        }

        public WifiInfo GetWifiInfo() => null;

        public void DisconnectRangeWifi()
        {
        }
    }
}
