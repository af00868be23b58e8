using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using static SkiaSharp.SKPath;

namespace SyvaTro.DrivingRangeApp.Skia.Helper
{
    public static class MinBoundingBoxHelper
    {
        /// <summary>
        /// Corner points, outline path and oriented size of a box enclosing a source path. Rotation
        /// is in radians about Center.
        /// </summary>
        public class MinimalBoundingBox
        {

            #region Public Properties

            public List<SKPoint> Points { get; set; }

            public SKPath Path { get; set; }

            public SKPath OriginalPath { get; set; }

            public float Width { get; set; }

            public float Height { get; set; }

            public SKPoint Center { get; set; }

            public float Rotation { get; set; }

            #endregion Public Properties

            #region Public Methods

            public List<SKPoint> GridPoints(float gridSize, float margin = 0, bool excludePointsOutsideOriginalPath = true)
            {
                // A grid size near zero would give an unbounded number of points, so it returns an
                // empty list instead.
                if (Math.Abs(gridSize) < 0.01)
                {
                    return new List<SKPoint>();
                }

                var xCount = (int)Math.Ceiling((Width - 2 * margin) / gridSize);
                var yCount = (int)Math.Ceiling((Height - 2 * margin) / gridSize);


                // At least one cell per axis. A count of 1 collapses that axis onto the centre
                // line.
                xCount = xCount <= 0 ? 1 : xCount;
                yCount = yCount <= 0 ? 1 : yCount;

                var points = new List<SKPoint>();

                // Splits any leftover or overshoot equally on both sides, so the grid is centred
                // within the box.
                var extraX = (Width - xCount * gridSize) / 2;
                var extraY = (Height - yCount * gridSize) / 2;


                // The loops are inclusive, giving (xCount + 1) by (yCount + 1) samples before
                // filtering.
                for (var x = 0; x <= xCount; x++)
                {
                    for (var y = 0; y <= yCount; y++)
                    {
                        var xComp = xCount == 1 ? Center.X : Center.X - Width / 2 + x * gridSize + extraX;
                        var yComp = yCount == 1 ? Center.Y : Center.Y - Height / 2 + y * gridSize + extraY;

                        // Points are laid out in the unrotated frame, then turned about Center by
                        // Rotation into path space.
                        var p = RotatePoint(new SKPoint(xComp, yComp), Center, Rotation);

                        if (excludePointsOutsideOriginalPath)
                        {
                            // The default filtering needs OriginalPath to be set.
                            if (OriginalPath.Contains(p.X, p.Y))
                            {
                                points.Add(p);
                            }
                        }
                        else
                        {
                            points.Add(p);
                        }
                    }
                }

                return points;
            }

            #endregion Public Methods
        }

        #region Public Methods

        public static MinimalBoundingBox GetPolygonBoundingBox(this SKPath path)
        {
            var bb = new MinimalBoundingBox
            {
                Points = path.Points.ToList(),
                Rotation = 0
            };

            bb.OriginalPath = path;

            // Path stays null when there are fewer than two points.
            if (bb.Points.Count <= 1) return bb;

            bb.Path = PointsToPath(bb.Points);

            return bb;
        }

        public static MinimalBoundingBox GetMinimalBoundingBox(this SKPath path)
        {
            var bb = Calculate(path.Points);
            bb.OriginalPath = path;

            if (bb.Points.Count <= 1) return bb;

            bb.Path = PointsToPath(bb.Points);

            return bb;
        }

        public static MinimalBoundingBox GetFlatRectangleBoundingBox(this SKPath path, bool swapHeightWidth = false)
        {
            var bb = new MinimalBoundingBox
            {
                Points = new List<SKPoint>(),
                Rotation = 0,
                OriginalPath = path
            };

            // An empty path throws here, because Min and Max fail on an empty sequence.
            var xMin = (from p in path.Points select p.X).Min();
            var xMax = (from p in path.Points select p.X).Max();

            var yMin = (from p in path.Points select p.Y).Min();
            var yMax = (from p in path.Points select p.Y).Max();

            bb.Points.Add(new SKPoint(xMin, yMax));
            bb.Points.Add(new SKPoint(xMax, yMax));
            bb.Points.Add(new SKPoint(xMax, yMin));
            bb.Points.Add(new SKPoint(xMin, yMin));

            bb.Path = PointsToPath(bb.Points);
            bb.Height = swapHeightWidth ? Math.Abs(xMax - xMin) : Math.Abs(yMax - yMin);
            bb.Width = swapHeightWidth ? Math.Abs(yMax - yMin) : Math.Abs(xMax - xMin);
            // Rotation is a quarter turn only when width and height are swapped, and Center is the
            // midpoint of the box. Width and height therefore stay consistent with that frame.
            bb.Rotation = swapHeightWidth ? (float)(Math.PI / 2) : 0f;
            bb.Center = new SKPoint((xMin + xMax) / 2f, (yMin + yMax) / 2f);



            return bb;
        }

        #endregion Public Methods

        #region Private Methods

        private static SKPath PointsToPath(List<SKPoint> Points)
        {
            var path = new SKPath();
            path.MoveTo(Points[0]);
            var i = 1;
            while (i < Points.Count)
            {
                path.LineTo(Points[i++]);
            }

            return path;
        }

        /// <summary>Computes the minimum-area rectangle (MAR) of convex hull CH by rotating
        /// around the hull and storing the MAR of all mimimum enclosing rectangles found so far.
        /// As there is always an edge of the convex hull on one side of MAR, we
        /// can rotate the hull so that this edge is parallel (alternatively, orthogonal) to the X-axis.
        /// It follows that the MAR's corner points equal the maximum Y and X values of the
        /// rotated convex hull points.</summary>
        /// <returns>The minimal bounding box algorithm</returns>
        /// <remarks>See (Freeman 1975)</remarks>
        private static MinimalBoundingBox Calculate(SKPoint[] points)
        {
            //* Step 1. Find the convex hull of the point set.
            // Graham Scan / Andrew's Monotone Chain

            var convexHull = MonotoneChainConvexHull(points);

            // With zero or one hull points, Width, Height and Center stay at their defaults and
            // Path is left null.
            if (convexHull.Length <= 1)
                // We need at least two points
                return new MinimalBoundingBox { Points = convexHull.ToList(), Rotation = 0 };
            Rectangle frame = null;
            var minAngle = 0d;
            for (var i = 0; i < convexHull.Length; i++)
            {
                // Step 2. For each convex hull edge, find the angle this edge
                // forms with the X-axis.
                var j = i + 1;
                var point1 = convexHull[i];
                // The modulo wraps around so the last edge closes back to the first hull vertex.
                var point2 = convexHull[j % convexHull.Length];
                var factoringEdge = new Segment(point1, point2);

                var top = float.MinValue;
                var bottom = float.MaxValue;
                var left = float.MaxValue;
                var right = float.MinValue;
                var angle = AngleToXAxis(factoringEdge);
                foreach (var point in convexHull)
                {
                    // Step 3. Rotate your convex hull so that this edge is parallel to the X-axis.
                    var p = RotateToXAxis(point, angle);

                    // Step 4. For each of the rotated convex hull points, store extremum values
                    top = Math.Max(top, p.Y);
                    bottom = Math.Min(bottom, p.Y);
                    left = Math.Min(left, p.X);
                    right = Math.Max(right, p.X);
                }

                // Step 5. Keep track of the rotated convex hull with minimum bounding box
                var box = new Rectangle(new SKPoint(left, bottom), new SKPoint(right, top));
                // The strict comparison keeps the first edge found among boxes of equal area.
                if (frame == null || frame.Area() > box.Area())
                {
                    frame = box;
                    minAngle = angle; // Keep track of the angle we need to reproject by
                }
            }

            // Step 6. Recombute (re-project) the corner points of the convex hull with the angle
            // we stored as the angle that had (so far) the minimum-area rectangle.
            var boundingPoints = frame != null
                ? frame.Points.Select(p => RotateToXAxis(p, -minAngle))
                .ToList()
                : null;


            var reprojected = new Polygon
            {
                Points = boundingPoints == null ? new List<SKPoint>() : boundingPoints
            };

            var center = GetCentroid(reprojected.Points);

            var rotation = GetRotation(reprojected.Points);

            // These are the lowest corner, the rightmost corner and the leftmost corner. Their
            // distances give the two side lengths.
            var lowestCorner = reprojected.Points.OrderBy(x => x.Y).First();
            var rightmostCorner = reprojected.Points.OrderBy(x => x.X).Last();


            var leftmostCorner = reprojected.Points.OrderBy(x => x.X).First();

            // The height and width can be deduced using the angle of the computed rectangle
            return new MinimalBoundingBox
            {
                Points = reprojected.Points,
                Width = lowestCorner.DistanceTo(rightmostCorner),
                Height = lowestCorner.DistanceTo(leftmostCorner),
                Center = center,
                Rotation = rotation
            };
        }

        /// <summary>
        /// The angle of the edge between the highest and the leftmost corners, with its sign
        /// flipped to give the box rotation.
        /// </summary>
        private static float GetRotation(List<SKPoint> points)
        {
            var highestCorner = points.OrderBy(x => x.Y).Last();
            var leftmostCorner = points.OrderBy(x => x.X).First();
            var angle = AngleToXAxis(new Segment(highestCorner, leftmostCorner));
            return -(float)angle;
        }

        private static double AngleToXAxis(Segment s)
        {
            var v = s.A - s.B;
            // A vertical edge divides by zero, and Atan of infinity then gives a right angle. Atan
            // folds the result into -pi/2..pi/2.
            return -Math.Atan(v.Y / v.X);
        }

        /// <summary>
        /// Rotates about the origin, not about a centre point.
        /// </summary>
        public static SKPoint RotateToXAxis(SKPoint v, double angle)
        {
            var x = v.X * Math.Cos(angle) - v.Y * Math.Sin(angle);
            var y = v.X * Math.Sin(angle) + v.Y * Math.Cos(angle);
            return new SKPoint((float)x, (float)y);
        }

        public static SKPoint RotatePoint(SKPoint p, SKPoint o, float angleInRadians)
        {
            // Resulting points after rotation
            var rotatedX = Math.Cos(angleInRadians) * (p.X - o.X) - Math.Sin(angleInRadians) * (p.Y - o.Y) + o.X;
            var rotatedY = Math.Sin(angleInRadians) * (p.X - o.X) + Math.Cos(angleInRadians) * (p.Y - o.Y) + o.Y;

            var point = new SKPoint((float)rotatedX, (float)rotatedY);

            return point;
        }

        /// <summary>
        /// Computes the convex hull of a set of 2D points using monotone convex hull algorithm by Andrew.
        /// 
        /// input: an array of 2D points 
        /// output: a minimal array vertices of convex hull V[] sharing common points with point
        /// </summary>
        /// <returns>An array of minimal points, without duplicates, that defines the vertices of a convex hull containing all points of point[]</returns>
        private static SKPoint[] MonotoneChainConvexHull(SKPoint[] points)
        {
            // Sorts the caller's array in place, by X and then by Y.
            Array.Sort(points, (x, y) => CompareTo(x, y));

            // Sized for the worst case of the two passes combined. The hull never needs more than
            // this.
            var V = new SKPoint[2 * points.Length];

            // Check for the case that we have only 1 point or less
            if (points.Length <= 1) return points;

            var n = points.Length;
            int i, k = 0;

            // Build lower hull
            for (i = 0; i < n; i++)
            {
                // As long as  there is more than two vertices in the polygon and the 3 last points
                // make a clockwise turn, the middle point is not part of the polygon
                while (k >= 2 && Cross(V[k - 2], V[k - 1], points[i]) <= 0)
                {
                    // Remove the point since it is not a counter-clockwise turn
                    k--;
                }
                // Add the clockwise
                V[k++] = points[i];
            }

            // Build upper hull
            var t = k + 1;
            for (i = n - 2; i >= 0; i--)
            {
                // As long as  there is more than two vertices in the polygon and the 3 last points
                // make a clockwise turn, the middle point is not part of the polygon
                while (k >= t && Cross(V[k - 2], V[k - 1], points[i]) <= 0)
                {
                    k--; // Remove the point since it is not a counter-clockwise turn
                }
                // Add the clockwise
                V[k++] = points[i];
            }

            // Since the polygon defined should be closed, we need either the first and the last element to be the same
            var b = new SKPoint[k - 1];
            Array.Copy(V, 0, b, 0, k - 1);

            return b;
        }
        public static SKPoint GetCentroid(List<SKPoint> poly)
        {
            float accumulatedArea = 0.0f;
            float centerX = 0.0f;
            float centerY = 0.0f;
            // Shoelace formula. j trails i, so each edge, including the closing one, is visited
            // once.
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                float temp = poly[i].X * poly[j].Y - poly[j].X * poly[i].Y;
                accumulatedArea += temp;
                centerX += (poly[i].X + poly[j].X) * temp;
                centerY += (poly[i].Y + poly[j].Y) * temp;
            }

            // A degenerate polygon with near-zero area returns SKPoint.Empty, not a midpoint.
            if (Math.Abs(accumulatedArea) < 1E-7f)
                return SKPoint.Empty;  // Avoid division by zero

            accumulatedArea *= 3f;
            return new SKPoint(centerX / accumulatedArea, centerY / accumulatedArea);
        }

        private static double Cross(SKPoint o, SKPoint a, SKPoint b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        public static float DistanceTo(this SKPoint from, SKPoint to)
        {
            var dx = from.X - to.X;
            var dy = from.Y - to.Y;

            return (float)Math.Sqrt((dx * dx) + (dy * dy));
        }

        private static int CompareTo(this SKPoint v1, SKPoint v2)
        {
            if (IsEqual(v1.X, v2.X))
            {
                if (IsEqual(v1.Y, v2.Y)) return 0;

                return v1.Y < v2.Y ? -1 : 1;
            }

            return v1.X < v2.X ? -1 : 1;
        }

        /// <summary>
        /// float.Epsilon is the smallest positive float, so this is effectively an exact equality
        /// test.
        /// </summary>
        private static bool IsEqual(this float d1, float d2) => Math.Abs(d1 - d2) < float.Epsilon;

        #endregion Private Methods

        #region Nested Types
        private class Polygon
        {
            public List<SKPoint> Points { get; set; } = new List<SKPoint>();
        }

        private class Rectangle
        {

            public Rectangle()
            {
            }

            public Rectangle(SKPoint a, SKPoint c) : this()
            {
                Location = a;
                // Size is the diagonal vector from a to c, and its components may be negative.
                Size = c - a;
            }

            /// <summary>
            /// A negative area is possible if a corner is not the minimum. The smallest box is
            /// compared on this signed value.
            /// </summary>
            public double Area() => Size.X * Size.Y;

            public SKPoint Location { get; set; }
            public SKPoint Size { get; set; }

            public SKPoint[] Points =>
                new[]
                {
                    new SKPoint(Location.X, Location.Y),
                    new SKPoint(Location.X + Size.X, Location.Y),
                    new SKPoint(Location.X + Size.X, Location.Y + Size.Y),
                    new SKPoint(Location.X, Location.Y + Size.Y),
                };

        }

        private class Line
        {
            public Line(SKPoint position)
            {
                A = position;
            }

            public SKPoint A { get; set; }
        }

        private class Segment : Line
        {
            public Segment(SKPoint point1, SKPoint point2) : base(point1)
            {
                B = point2;
            }

            public override string ToString()
            {
                return string.Format("[Segment2d: A={0} B={1}]", A, B);
            }

            public SKPoint B { get; set; }
        }
        #endregion Nested Types
    }
}
