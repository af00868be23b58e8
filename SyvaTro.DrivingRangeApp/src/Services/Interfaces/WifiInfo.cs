/*
 * Describes a Wi-Fi network by SSID and BSSID, with a signal strength that can be absent.
 */
using System.Security;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public class WifiInfo
    {
        public string Ssid { get; set; }

        public string Bssid { get; set; }

        public int? Rssi { get; set; }
    }
}
