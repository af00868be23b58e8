/*
 * Converts System.Drawing colors to Android colors, with an optional alpha override.
 */
using Android.Graphics;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Only an alpha above zero overrides. Both 0 and the default -1 keep color.A.
        /// </summary>
        public static Color ToAndroidColor(this System.Drawing.Color color, int alpha = -1) =>
            new(color.R, color.G, color.B, alpha > 0 ? alpha : color.A);
    }
}
