/*
 * Draws a hit area on the ground: the polygon of the given points filled with a half-transparent
 * FillColor, the outline of its polygon bounding box in black, and small black ovals at grid
 * points. The constructor builds the X/Z polygon, the box and the grid once. GetLocation and
 * GetSize read the same path, and Draw uses the stored box and grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.Graphics3D.Skia;
using SkiaSharp;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class HitAreaRendering : ISkiaOverlayRendering
    {
        public Color FillColor { get; set; } = Color.Orange;
        /// <summary>
        /// Set only when at least two positions are given. Draw returns early while this is null.
        /// </summary>
        public List<Vector2> MinBoundingBoxPoints;
        public List<SKPoint> GridPoints;

        Vector3[] _positions;
        float _averageY;
        List<Vector2> _positions2d;
        SKPath _path;

        public HitAreaRendering(Vector3[] Positions)
        {
            _positions = Positions;
            _positions2d = new List<Vector2>();
            // Mean height of the points, or 0 when there are none. The area is drawn at this Y.
            _averageY = _positions != null && _positions.Any() ? _positions.Average(x => x.Y) : 0f;

            _path = new SKPath();

            // Empty or single-point input stores only a radius-5 circle, centred on the origin or
            // on that point. MinBoundingBoxPoints and GridPoints stay null, so Draw draws nothing
            // for such an area.
            if (Positions == null || !Positions.Any())
            {
                _path.AddCircle(0, 0, 5, SKPathDirection.CounterClockwise);
                return;
            }

            if (Positions.Count() == 1)
            {
                _path.AddCircle(Positions[0].X, Positions[0].Z, 5, SKPathDirection.CounterClockwise);
                return;
            }

            _path.MoveTo(Positions[0].X, Positions[0].Z);
            _positions2d.Add(new Vector2(Positions[0].X, Positions[0].Z));
            for (int i = 1; i < Positions.Length; i++)
            {
                _path.LineTo(Positions[i].X, Positions[i].Z);
                _positions2d.Add(new Vector2(Positions[i].X, Positions[i].Z));
            }
            _path.Close();
            var minBoundingBox = MinBoundingBoxHelper.GetPolygonBoundingBox(_path);
            MinBoundingBoxPoints = ToVectorList(minBoundingBox.Path);

            GridPoints = minBoundingBox.GridPoints(5f, 2f, true);

        }

        static List<Vector2> ToVectorList(SKPath path)
        {
            List<Vector2> result = new List<Vector2>();
            foreach (var point in path.Points)
            {
                result.Add(new Vector2(point.X, point.Y));
            }
            return result;
        }

        /// <summary>
        /// Returns the centre of the path's axis-aligned bounds in X/Z, at the mean height. For a
        /// single point at (3, y, 4), the radius-5 circle's bounds give (3, y, 4).
        /// </summary>
        public Vector3 GetLocation()
        {
            if (_path != null)
            {
                _path.GetBounds(out SKRect bounds);
                Vector3 center = new Vector3(bounds.MidX, _averageY, bounds.MidY);

                return center;
            }

            return new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Fits the polygon bounding box again on every call instead of reusing the one from the
        /// constructor.
        /// </summary>
        public Vector2 GetSize()
        {
            if (_path != null)
            {
                var minBoundingBox = MinBoundingBoxHelper.GetPolygonBoundingBox(_path);
                return new Vector2(minBoundingBox.Width, minBoundingBox.Height);
            }

            return new Vector2();
        }

        public void Draw(SkiaRenderer renderer, SkiaOverlay target, Vector3 siteOffset)
        {
            if (MinBoundingBoxPoints == null)
                return;

            // The path already holds absolute X and Z, so the plane sits at the world origin,
            // raised to the mean height and shifted by siteOffset.
            var position = new Vector3(0, _averageY, 0);
            position = position + siteOffset;

            using (renderer.DrawOnPlane(position, new Vector3(1, 0, 0), new Vector3(0, 0, 1)))
            {
                using (var paint = new SKPaint()
                {
                    Color = FillColor.ToSKColor().WithAlpha(127),
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true
                })
                {
                    var paintLines = new SKPaint()
                    {
                        Color = SKColors.Black,
                        IsAntialias = true,
                        IsStroke = true
                    };


                    // Uses the first four box points, so the box path must hold at least four.
                    var minBounds = new SKPath();
                    minBounds.MoveTo(MinBoundingBoxPoints[0].X, MinBoundingBoxPoints[0].Y);
                    minBounds.LineTo(MinBoundingBoxPoints[1].X, MinBoundingBoxPoints[1].Y);
                    minBounds.LineTo(MinBoundingBoxPoints[2].X, MinBoundingBoxPoints[2].Y);
                    minBounds.LineTo(MinBoundingBoxPoints[3].X, MinBoundingBoxPoints[3].Y);
                    minBounds.Close();

                    renderer.Canvas.DrawPath(_path, paint);
                    renderer.Canvas.DrawPath(minBounds, paintLines);

                    foreach (var point in GridPoints)
                    {
                        // Each grid point is marked with a small outlined oval.
                        renderer.Canvas.DrawOval(SkiaHelper.GetRectForOval(point, 0.5f), paintLines);
                    }
                }
            }
        }
    }
}
