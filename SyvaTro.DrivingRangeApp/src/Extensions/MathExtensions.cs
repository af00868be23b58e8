/*
 * Converts radians to degrees by multiplying by 180/π, so π gives 180.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class MathExtensions
    {
        public static float RadiansToDegrees(this float radians)
        {
            return radians * 180f / MathF.PI;
        }
    }
}
