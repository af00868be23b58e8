/*
 * Converts the scroll view's image orientation into the Android.Media.Orientation value that
 * ViewExtensions.UpdateOrientation applies to a view as a rotation. Right maps to 180 degrees,
 * down to 270 and left to 90.
 */
using Android.Media;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.Extensions
{
    public static class SkiaScrollViewExtensions
    {
        public static Orientation ToAndroidImageRotation(this SkiaScrollViewImageOrientation orientation)
        {
            switch (orientation)
            {
                case SkiaScrollViewImageOrientation.normalUp:
                    return global::Android.Media.Orientation.Normal;
                case SkiaScrollViewImageOrientation.normalRight:
                    return global::Android.Media.Orientation.Rotate180;
                case SkiaScrollViewImageOrientation.normalDown:
                    return global::Android.Media.Orientation.Rotate270;
                case SkiaScrollViewImageOrientation.normalLeft:
                    return global::Android.Media.Orientation.Rotate90;
                // Any value without a case yields Normal, so the view is left unrotated.
                default:
                    return global::Android.Media.Orientation.Normal;
            }
        }
    }
}
