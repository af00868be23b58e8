/*
 * Converts between degrees and radians, and between vertical and horizontal field of view for a
 * width/height aspect.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Skia.Helper
{
    public static class MathHelper
    {
        public static double RadiansToDegrees(this double rad)
        {
            return rad * 180 / Math.PI;
        }

        public static double DegreesToRadians(this double deg)
        {
            return deg * Math.PI / 180;
        }

        public static double VerticalToHorizontalFieldOfView(this double verticalFieldOfViewDegrees, double width, double height)
        {
            // Scales the half-angle tangent by the aspect; 90° vertical at 2:1 gives 2·atan(2) ≈
            // 126.9° horizontal.
            return RadiansToDegrees(2 * Math.Atan(Math.Tan(DegreesToRadians(verticalFieldOfViewDegrees) / 2) * width / height));
        }

        public static double HorizontalToVerticalFieldOfView(this double horizontalFieldOfViewDegrees, double width, double height)
        {
            // Inverse of the vertical-to-horizontal case: the tangent is scaled by height/width
            // instead.
            return RadiansToDegrees(2 * Math.Atan(Math.Tan(DegreesToRadians(horizontalFieldOfViewDegrees) / 2) * height / width));
        }
    }
}
