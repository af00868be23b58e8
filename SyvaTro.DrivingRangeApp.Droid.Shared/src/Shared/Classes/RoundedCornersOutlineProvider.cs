/*
 * Supplies outline shapes for views: rounded rectangles, pill shapes, and rectangles with only the
 * top corners rounded. Each provider computes its outline from the view's current Width and
 * Height.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes
{
    public class RoundedCornersOutlineProvider : ViewOutlineProvider
    {
        private readonly int _curveRadius;

        public RoundedCornersOutlineProvider(Context context, int curveRadiusDp)
        {
            // Converts once, in the constructor, from dp to px; for example, 12dp at density 3
            // gives 36px, and the cast drops any fraction.
            _curveRadius = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, curveRadiusDp, context.Resources.DisplayMetrics);
        }

        public override void GetOutline(View view, Outline outline)
        {
            outline.SetRoundRect(0, 0, view.Width, view.Height, _curveRadius);
        }
    }

    public class CircleOutlineProvider : ViewOutlineProvider
    {
        public override void GetOutline(View view, Outline outline)
        {
            // Uses a radius of half the height, so a 120x40 view gets 20px ends that form full
            // semicircles.
            outline.SetRoundRect(0, 0, view.Width, view.Height, view.Height / 2f);
        }
    }

    public class FlagOutlineProvider : ViewOutlineProvider
    {
        public override void GetOutline(View view, Outline outline)
        {
            outline.SetRoundRect(0, 0, view.Width, view.Height, Helpers.Conversions.PxToDp(8, view));
        }
    }

    public class RoundedTopCornersOutlineProvider : ViewOutlineProvider
    {
        private readonly int _cornerRadiusDp;

        public RoundedTopCornersOutlineProvider(int cornerRadiusDp = 8)
        {
            _cornerRadiusDp = cornerRadiusDp;
        }

        public override void GetOutline(View view, Outline outline)
        {
            // Converted on every call, using the view's own context.
            var cornerRadiusPx = Helpers.Conversions.DpToPx(_cornerRadiusDp, view.Context);
            // Extends the outline below the view by one radius so the bottom corners fall outside
            // its bounds; for example, 16px on a 100px-tall view gives a 116px rect.
            outline.SetRoundRect(0, 0, view.Width, (int)(view.Height + cornerRadiusPx), cornerRadiusPx);
        }
    }
}
