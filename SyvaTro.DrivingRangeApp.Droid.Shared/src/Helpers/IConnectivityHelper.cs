/*
 * Contract for a source that raises an event when the set of available networks changes.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
 public interface IConnectivityHelper
 {
  event EventHandler<NetworkChangedEventArgs> AvailableNetworksChanged;
 }
}
