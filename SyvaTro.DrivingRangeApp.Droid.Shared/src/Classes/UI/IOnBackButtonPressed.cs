/*
 * Contract for views that react to a back-button press and return a bool to the caller.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
 public interface IOnBackButtonPressed
 {
  bool OnBackButtonPressed();
 }
}
