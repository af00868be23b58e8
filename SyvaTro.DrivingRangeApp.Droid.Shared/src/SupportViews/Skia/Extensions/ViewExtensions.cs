using Android.Media;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Sets the view's Rotation, ScaleX and ScaleY. The view mirrors before it rotates, so a
        /// mirror applied after a rotation uses the negated angle. Normal and
        /// unknown values reset to identity.
        /// </summary>
        public static void UpdateOrientation(this View view, Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.FlipHorizontal:
                    ApplyTransform(view, 0, -1);
                    break;
                case Orientation.Rotate180:
                    ApplyTransform(view, 180, 1);
                    break;
                case Orientation.FlipVertical:
                    ApplyTransform(view, -180, -1);
                    break;
                case Orientation.Transpose:
                    ApplyTransform(view, -90, -1);
                    break;
                case Orientation.Rotate90:
                    ApplyTransform(view, 90, 1);
                    break;
                case Orientation.Transverse:
                    ApplyTransform(view, 90, -1);
                    break;
                case Orientation.Rotate270:
                    ApplyTransform(view, -90, 1);
                    break;
                case Orientation.Normal:
                default:
                    ApplyTransform(view, 0, 1);
                    break;
            }
        }

        private static void ApplyTransform(View view, float rotation, float scaleX)
        {
            view.Rotation = rotation;
            view.ScaleX = scaleX;
            view.ScaleY = 1;
        }
    }
}
