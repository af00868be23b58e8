/*
 * Names five tabs, with underlying values from Player as 0 through Facility as 4.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
 public enum TabIndex
 {
  Player,
  Activity,
  Practice,
  Games,
  Facility
 }
}
