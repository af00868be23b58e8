/*
 * Kinds of network reachability: none, mobile data, Wi-Fi and Ethernet.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
 public enum NetworkStatus
 {
  NotReachable,
  ReachableViaCarrierDataNetwork,
  ReachableViaWiFiNetwork,
  ReachableViaEthernet
 }
}
