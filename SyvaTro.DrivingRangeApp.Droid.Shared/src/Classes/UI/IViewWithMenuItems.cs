/*
 * Contract for views exposing a resize flag and an asynchronous step that fits their menu items.
 */
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
 public interface IViewWithMenuItems
 {
  bool HasResizedMenuItems { get; set; }

  Task FitMenuItems();
 }
}
