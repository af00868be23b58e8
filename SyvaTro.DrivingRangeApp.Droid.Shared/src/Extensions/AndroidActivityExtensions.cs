/*
 * Measures an activity's screen in pixels: the navigation bar height is what remains below the
 * visible window frame, and the screen size comes from the default display. Both methods return
 * zero values when the activity, its window or its default display is missing, so callers get a
 * neutral size instead of an exception.
 */
using Android.App;
using Android.Graphics;
using Android.Util;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class AndroidActivityExtensions
    {
        public static int GetNavigationBarHeight(this Activity activity)
        {
            if (activity?.Window == null || activity.WindowManager?.DefaultDisplay == null)
            {
                return 0;
            }
            
            // Get decorView rootWindow area
            var frame = new Rect();
            
            // Get decorView screen area
            var realDisplayMetrics = new DisplayMetrics();

            activity.Window.DecorView.GetWindowVisibleDisplayFrame(frame);
            activity.WindowManager.DefaultDisplay.GetRealMetrics(realDisplayMetrics);
            
            // The real display height minus the bottom edge of the visible frame; for example, a
            // height of 2400 with a frame top of 80 and a frame height of 2200 gives 120.
            return realDisplayMetrics.HeightPixels - (frame.Top + frame.Height());
        }

        public static (int width, int height) GetScreenWidthAndHeight(this Activity activity)
        {
            if (activity?.WindowManager?.DefaultDisplay == null)
            {
                return (0, 0);
            }

            var display = activity.WindowManager.DefaultDisplay;
            var size = new Point();
            display.GetSize(size);

            return (size.X, size.Y);
        }
    }
}
