/*
 * Converts a System.Drawing.Color to an Android color, optionally replacing alpha with a 0–1
 * fraction scaled to a byte; 0.5 truncates to 127.
 */
using Android.Graphics;

namespace SyvaTro.AppCore.Extensions
{
    public static class NativeColorExtension
    {
        public static Color ToNativeColor(this System.Drawing.Color color, double? alpha = null)
        {
            if (alpha != null)
                return new Color(color.R, color.G, color.B, (byte)(alpha.Value * 255));

            return new Color(color.R, color.G, color.B, color.A);
        }
    }
}
