using Android.Media;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Writes to view.Matrix. SetScale and SetRotate replace the whole matrix, and PostScale
        /// mirrors after the rotation, so changing the call order changes the result. Normal and
        /// unknown values reset to identity.
        /// </summary>
        public static void UpdateOrientation(this View view, Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.FlipHorizontal:
                    view.Matrix.SetScale(-1, 1);
                    break;
                case Orientation.Rotate180:
                    view.Matrix.SetRotate(180);
                    break;
                case Orientation.FlipVertical:
                    view.Matrix.SetRotate(180);
                    view.Matrix.PostScale(-1, 1);
                    break;
                case Orientation.Transpose:
                    view.Matrix.SetRotate(90);
                    view.Matrix.PostScale(-1, 1);
                    break;
                case Orientation.Rotate90:
                    view.Matrix.SetRotate(90);
                    break;
                case Orientation.Transverse:
                    view.Matrix.SetRotate(-90);
                    view.Matrix.PostScale(-1, 1);
                    break;
                case Orientation.Rotate270:
                    view.Matrix.SetRotate(-90);
                    break;
                case Orientation.Normal:
                default:
                    view.Matrix.Reset();
                    break;
            }
        }
    }
}
