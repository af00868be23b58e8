using System.Numerics;
using SkiaSharp;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.SkiaCore.Helper
{
    /// <summary>
    /// Debug drawings in world space: X red, Y green, Z blue.
    /// </summary>
    public static class SkiaRendererHelper
    {
        private const float DebugAxisLength = 500;
        private const float DebugVectorLength = 10;

        /// <summary>
        /// Draws each axis through the origin; the negative half thin and the positive half thick,
        /// to show direction.
        /// </summary>
        public static void DrawDebug(this SkiaRenderer skiaRenderer, byte alpha = 127)
        {
            foreach (var (axis, color) in new[] { (Vector3.UnitX, SKColors.Red), (Vector3.UnitY, SKColors.Green), (Vector3.UnitZ, SKColors.Blue) })
            {
                using (var paint = new SKPaint { Color = color.WithAlpha(alpha), IsAntialias = true, IsStroke = true, StrokeWidth = 0.5f })
                {
                    skiaRenderer.Draw(new PolyLine(-DebugAxisLength * axis, Vector3.Zero), paint);
                    paint.StrokeWidth = 2.5f;
                    skiaRenderer.Draw(new PolyLine(Vector3.Zero, DebugAxisLength * axis), paint);
                }
            }
        }

        /// <summary>
        /// Draws a short vector from the point along the ground, turned from the X axis about Y by
        /// the angle in radians, with an upright tick marking the point.
        /// </summary>
        public static void DrawVectorAtPoint(this SkiaRenderer skiaRenderer, Vector3 point, float angleInRadians)
        {
            var direction = Vector3.Transform(Vector3.UnitX, Matrix4x4.CreateRotationY(angleInRadians));
            using (var paint = new SKPaint { Color = SKColors.Yellow, IsAntialias = true, IsStroke = true, StrokeWidth = 2 })
            {
                skiaRenderer.Draw(new PolyLine(point, point + DebugVectorLength * direction), paint);
                skiaRenderer.Draw(new PolyLine(point, point + Vector3.UnitY), paint);
            }
        }
    }
}
