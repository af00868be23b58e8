/*
 * Turns a hit area's outline, given as 3D points, into a width, height, rotation, centre and set
 * of corner points. The points are joined into a closed polygon in the X/Z plane, and the box
 * fitting depends on the platform. On UWP it uses the minimal bounding box for everything. Other
 * platforms use a flat rectangle fit for size and rotation, and the vertex average for the centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SyvaTro.DrivingRangeApp.Skia.Helper;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;
using SkiaSharp;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays
{
    public class HitAreaCalculator
    {
        Vector3[] _positions;
        SKPath _path;

        public float Width { get; private set; }
        public float Height { get; private set; }
        public float Rotation { get; private set; }
        public Vector3 Center { get; private set; }
        public List<SKPoint> Points { get; set; }

        /// <summary>
        /// swapHeightWidth reaches only the flat rectangle fit, so it has no effect on UWP.
        /// </summary>
        public HitAreaCalculator(Vector3[] positions, Platform platform, bool swapHeightWidth = false)
        {
            _positions = positions;
            _path = new SKPath();

            // With no points, or only one, the calculator stores a radius-5 circle and returns
            // early. Width, Height, Rotation and Center keep their defaults, and Points stays
            // null.
            if (positions == null || !positions.Any())
            {
                _path.AddCircle(0, 0, 5, SKPathDirection.CounterClockwise);
                return;
            }

            if (positions.Count() == 1)
            {
                _path.AddCircle(positions[0].X, positions[0].Z, 5, SKPathDirection.CounterClockwise);
                return;
            }
            _path.MoveTo(positions[0].X, positions[0].Z);

            for (int i = 1; i < positions.Length; i++)
            {
                _path.LineTo(positions[i].X, positions[i].Z);
            }
            _path.Close();

            // Y plays no part in the polygon. On UWP, the mean height of all points becomes the
            // centre's Y.
            var averageY = _positions.Average(x => x.Y);

            if (platform == Platform.UWP)
            {
                var minBoundingBox = MinBoundingBoxHelper.GetMinimalBoundingBox(_path);
                Width = minBoundingBox.Width;
                Height = minBoundingBox.Height;
                Center = new Vector3(minBoundingBox.Center.X, averageY, minBoundingBox.Center.Y);
                // Rotation is reported a quarter turn (π/2) below the box's rotation, so a box
                // rotation of π/2 gives 0.
                Rotation = minBoundingBox.Rotation - (float)(Math.PI / 2);
                Points = minBoundingBox.OriginalPath.Points.ToList();
            }
            else
            {
                var minBoundingBox = MinBoundingBoxHelper.GetPolygonBoundingBox(_path);
                var flatRect = MinBoundingBoxHelper.GetFlatRectangleBoundingBox(_path, swapHeightWidth);
                Width = flatRect.Width;
                Height = flatRect.Height;
                // Here the centre is the vertex average in all three axes, not the centre of the
                // fitted rectangle.
                Center = GetCentroid(_positions);
                Rotation = flatRect.Rotation - (float)(Math.PI / 2);
                Points = minBoundingBox.Points;
            }
        }

        /// <summary>
        /// Takes the mean of the vertices, not the area centroid, so a vertex listed twice pulls
        /// the result toward it. For example, (0,0,0), (4,0,0) and (4,0,2) give (8/3, 0, 2/3).
        /// </summary>
        static Vector3 GetCentroid(Vector3[] poly)
        {
            var averageXCenter = poly.Average(item => item.X);
            var averageYCenter = poly.Average(item => item.Y);
            var averageZCenter = poly.Average(item => item.Z);
            return new Vector3(averageXCenter, averageYCenter, averageZCenter);
        }
    }
}
