/*
 * Converts a System.Drawing color to a SkiaSharp color, alpha included.
 */
using System.Drawing;
using SkiaSharp;

namespace SyvaTro.SkiaCore.Extensions
{
    public static class ColorExtensions
    {
        public static SKColor ToSKColor(this Color color) => new SKColor(color.R, color.G, color.B, color.A);
    }
}
