/*
 * Contract for views that follow their parent's visibility along with its resume, pause and attach
 * events.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews
{
 public interface INeedParentViewStates
 {
  bool ParentVisibility { get; set; }

  void OnParentResume();

  void OnParentPause();

  void OnAttach();
 }
}
