/*
 * Applies a solid color tint to a drawable on both old and new Android API levels.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class DrawableExtensions
    {
        public static void SetColorFilter(this Drawable drawable, Color color)
        {
            // Above Android P (API 28), this uses BlendModeColorFilter. On P and below, it uses
            // the PorterDuff overload. Both use SrcAtop, so the color fills only the drawable's
            // opaque pixels.
            if (Build.VERSION.SdkInt > BuildVersionCodes.P)
                drawable.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcAtop));
            else
                drawable.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
        }
    }
}
