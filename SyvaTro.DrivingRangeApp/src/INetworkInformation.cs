/*
 * Read-only network details exposed as strings: internet status, network status and IP address.
 */
namespace SyvaTro.DrivingRangeApp
{
    public interface INetworkInformation
    {
        string InternetStatus { get; }
        string NetworkStatus { get; }
        string IpAddress { get; }
    }
}
