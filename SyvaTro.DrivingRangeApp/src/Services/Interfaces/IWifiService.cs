/*
 * Declares connecting to and disconnecting from the range Wi-Fi, reading Wi-Fi info and a logging
 * helper.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Helpers;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IWifiService
    {
        /// <summary>
        /// debug defaults to false.
        /// </summary>
        Task<bool> ConnectToRangeWifi(bool debug = false, CancellationToken cancellationToken = default);

        WifiInfo GetWifiInfo();

        WiFiLoggingHelper WiFiLoggingHelper { get; }

        void DisconnectRangeWifi();
    }
}
