using SkiaSharp;
using SyvaTro.Graphics3D;

namespace SyvaTro.SkiaCore.Helper
{
    public static class SkiaHelper
    {
        /// <summary>
        /// Turns the point about origin the way SKCanvas.RotateDegrees turns the canvas: clockwise
        /// on screen for positive degrees.
        /// </summary>
        public static SKPoint RotatePoint(SKPoint point, SKPoint origin, float degrees)
            => SKMatrix.CreateRotationDegrees(degrees, origin.X, origin.Y).MapPoint(point);

        public static float RadiansToDegrees(float radians) => MathF.RadiansToDegrees(radians);

        /// <summary>
        /// The horizontal field of view of an image of the given size; 90° vertical at 2:1 gives
        /// about 127°.
        /// </summary>
        public static double VerticalToHorizontalFieldOfView(double verticalFieldOfViewDegrees, double width, double height)
            => MathF.VerticalToHorizontalFieldOfView((float)verticalFieldOfViewDegrees, (float)width, (float)height);
    }
}
