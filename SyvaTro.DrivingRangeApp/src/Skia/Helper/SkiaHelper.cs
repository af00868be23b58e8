/*
 * Geometry and drawing helpers for the Skia renderer. The rect builders center a box on a point,
 * the Vector3 list helpers shift, flip and measure point sets in X and Y while carrying Z through
 * unchanged, DrawDebug draws colored world axes through an SkiaRenderer, and GetRotationDegrees
 * maps an image orientation to a rotation angle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.DrivingRangeApp.Skia.Helper
{
    public static class SkiaHelper
    {
        public static SKRect GetRectForOval(SKPoint p, float r)
        {
            // Top is p.Y + r and bottom p.Y - r; e.g. p (10,10), r 5 gives left 5, top 15, right
            // 15, bottom 5.
            return new SKRect(p.X - r, p.Y + r, p.X + r, p.Y - r);
        }

        public static SKRect GetRectForOval(SKPoint p, float rw, float rh)
        {
            return new SKRect(p.X - rw, p.Y + rh, p.X + rw, p.Y - rh);
        }

        public static SKRect GetCenterRect(SKPoint p, float w, float h)
        {
            // Same ordering as GetRectForOval, with half of w and h as radii.
            return new SKRect(p.X - w / 2, p.Y + h / 2, p.X + w / 2, p.Y - h / 2);
        }

        public static void DrawDebug(SkiaRenderer r, byte alpha = 127)
        {
            // Debug Axis lines
            var axisHalfLength = 500;
            // Each axis is two 500-unit segments meeting at the origin: the negative half thin at
            // 0.5 and the positive half thick at 2.5, X red, Y green, Z blue.
            r.Draw(new PolyLine(new Vector3(-axisHalfLength, 0, 0), new Vector3(0, 0, 0)), new SKPaint
            {
                Color = SKColors.Red.WithAlpha(alpha),
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = 0.5f,
            });
            r.Draw(new PolyLine(new Vector3(0, 0, 0), new Vector3(axisHalfLength, 0, 0)), new SKPaint
            {
                Color = SKColors.Red.WithAlpha(alpha),
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = 2.5f,
            });

            r.Draw(new PolyLine(new Vector3(0, -axisHalfLength, 0), new Vector3(0, 0, 0)), new SKPaint
            {
                Color = SKColors.Green.WithAlpha(alpha),
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = 0.5f,
            });
            r.Draw(new PolyLine(new Vector3(0, 0, 0), new Vector3(0, axisHalfLength, 0)), new SKPaint
            {
                Color = SKColors.Green.WithAlpha(alpha),
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = 2.5f,
            });

            r.Draw(new PolyLine(new Vector3(0, 0, -axisHalfLength), new Vector3(0, 0, 0)), new SKPaint
            {
                Color = SKColors.Blue.WithAlpha(alpha),
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = 0.5f,
            });
            r.Draw(new PolyLine(new Vector3(0, 0, 0), new Vector3(0, 0, axisHalfLength)), new SKPaint
            {
                Color = SKColors.Blue.WithAlpha(alpha),
                IsAntialias = true,
                IsStroke = true,
                StrokeWidth = 2.5f,
            });
        }

        /// <summary>
        /// Shifts every point so the smallest X and Y become 0; e.g. (3,5) and (7,2) become (0,3)
        /// and (4,0). An empty list throws from Min.
        /// </summary>
        public static List<Vector3> ResetCoordinateSystem(List<Vector3> points)
        {
            var ret = new List<Vector3>();

            var minX = points.Min(p => p.X);
            var minY = points.Min(p => p.Y);

            points.ForEach(p => ret.Add(new Vector3(p.X - minX, p.Y - minY, p.Z)));

            return ret;
        }

        public static List<Vector3> Translate(List<Vector3> points, Vector2 howMuch = default)
        {
            // A zero offset returns the input list itself, not a copy, so changes to the result
            // also change the argument.
            if (howMuch == default(Vector2)) return points;

            var ret = new List<Vector3>();

            points.ForEach(p => ret.Add(new Vector3(p.X + howMuch.X, p.Y + howMuch.Y, p.Z)));

            return ret;
        }

        public static Vector2 GetCenter(List<Vector3> points)
        {
            var minX = points.Min(p => p.X);
            var maxX = points.Max(p => p.X);
            var minY = points.Min(p => p.Y);
            var maxY = points.Max(p => p.Y);
            // Midpoint of the X-Y bounding box, not the average; (0,0), (1,0) and (10,4) give
            // (5,2).
            return new Vector2((maxX + minX) / 2, (maxY + minY) / 2);
        }
        public static Vector2 GetMaxPoint(List<Vector3> points)
        {
            var maxX = points.Max(p => p.X);
            var maxY = points.Max(p => p.Y);

            // Componentwise maxima, which need not be one of the points.
            return new Vector2(maxX, maxY);
        }
        public static Vector2 GetMinPoint(List<Vector3> points)
        {
            var minX = points.Min(p => p.X);
            var minY = points.Min(p => p.Y);

            return new Vector2(minX, minY);
        }

        public static List<Vector3> Flip(List<Vector3> points, bool flipByXAxis = false, bool flipByYAxis = false, bool flipByZAxis = false)
        {
            var ret = new List<Vector3>();

            for (var i = 0; i < points.Count; i++)
            {
                // Each set flag negates that component; e.g. flipping Y turns (1,2,3) into
                // (1,-2,3).
                ret.Add(new Vector3((flipByXAxis ? -1 : 1) * points[i].X, (flipByYAxis ? -1 : 1) * points[i].Y, (flipByZAxis ? -1 : 1) * points[i].Z));
            }

            return ret;
        }


        public static int GetRotationDegrees(SkiaScrollViewImageOrientation orientation)
        {
            // Only Up (-90) and Left270 (180) rotate; every other orientation yields 0.
            var rotation = 0;
            switch (orientation)
            {
                case SkiaScrollViewImageOrientation.Up:
                    rotation = -90;

                    break;
                case SkiaScrollViewImageOrientation.Left270:
                    rotation = 180;
                    break;
            }
            return rotation;
        }
    }
}
