/*
 * Rotates Skia points and rectangles around a centre point. RotateAround turns a rectangle's four
 * corners with RotatePoint and rebuilds a rectangle from their smallest X and Y.
 */
using System;
using System.Linq;
using SkiaSharp;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class SkiaExtensions
    {
        public static SKRect RotateAround(this SKRect rect, SKPoint point, float degree, bool shouldChangeSides = false)
        {
            SKPoint[] rectPoints =
            {
                new SKPoint(rect.Location.X, rect.Location.Y),
                new SKPoint(rect.Location.X + rect.Width, rect.Location.Y),
                new SKPoint(rect.Location.X, rect.Location.Y + rect.Height),
                new SKPoint(rect.Location.X + rect.Width, rect.Location.Y + rect.Height)
            };

            for (var i = 0; i < rectPoints.Length; i++)
            {
                rectPoints[i] = RotatePoint(rectPoints[i], point, degree);
            }

            var xMin = rectPoints.Min(item => item.X);
            var yMin = rectPoints.Min(item => item.Y);

            // With shouldChangeSides false, width and height are swapped, which fits quarter
            // turns. A 10-wide, 20-tall rect at the origin turned 90° around it becomes (-20,0),
            // 20 wide and 10 tall.
            return SKRect.Create(xMin, yMin, shouldChangeSides ? rect.Width : rect.Height, shouldChangeSides ? rect.Height : rect.Width);
        }

        public static SKPoint RotatePoint(this SKPoint pointToRotate, SKPoint centerPoint, float angleInDegrees)
        {
            // Rotates the offset from the centre. In Skia's y-down space, a positive angle turns
            // clockwise on screen: (10,0) turned 90° around (0,0) gives (0,10).
            var angleInRadians = angleInDegrees * (Math.PI / 180);
            var cosTheta = (float)Math.Cos(angleInRadians);
            var sinTheta = (float)Math.Sin(angleInRadians);
            var x = (cosTheta * (pointToRotate.X - centerPoint.X) -
                     sinTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.X);
            var y = (sinTheta * (pointToRotate.X - centerPoint.X) +
                     cosTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.Y);

            // Rounding to two decimals removes tiny residues, such as cos 90° not being exactly
            // zero.
            return new SKPoint
            {
                X = (float)Math.Round(x, 2),
                Y = (float)Math.Round(y, 2)
            };
        }
    }
}
