/*
 * Callback contract for a ZoomEngine, receiving its updated matrix and a signal when it goes idle.
 */
using Android.Graphics;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.ZoomLayout
{
 public interface IMatrixListener
 {
  void OnUpdate(ZoomEngine engine, Matrix matrix);

  void OnIdle(ZoomEngine engine);
 }
}
