/*
 * Turns a sequence of ball trajectory segments into polynomial fits that face a target and start
 * at a given point. ConvertTrajectory samples each segment every 0.1 s. It fits the first segment
 * as flight and the next two as bounces, and it flattens every later segment onto the landing
 * height so they are fitted together as one roll. Each fit thins dense samples with Minimize,
 * rotates X/Z through RotatePointCloud and fits each axis against time via PolynomialHelper. Last,
 * ConvertTrajectory shifts every fit so the first sample lies on the start position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using SyvaTro.SkiaCore.Helper;

namespace SyvaTro.SkiaCore.Trajectories
{
    public static class TrajectoryExtensions
    {
        /// <summary>
        /// Index 0 gets a sixth-order "Flight" fit, indices 1 and 2 get second-order "Bounce" fits,
        /// and all segments from index 3 on are merged into one first-order "Roll" fit. An empty
        /// array reaches First below and throws.
        /// </summary>
        public static BallTrajectory[] ConvertTrajectory(BallTrajectory[] trajectoryIntervalls, double[] startPos,
            double[] rotateTo, double landingHeight)
        {
            var polynomOrder = 6;
            var indexVal = 0;
            var trajectoryCount = trajectoryIntervalls.Length;
            var rollTrajectory = new List<BallPosition>();
            var fittedTrajectories = new List<BallTrajectory>();

            foreach (var trajectory in trajectoryIntervalls.Take(trajectoryCount))
            {
                if (indexVal > 0)
                {
                    // polynomOrder is only read for indices 0 to 2, so this sets second order for
                    // the two bounce segments.
                    polynomOrder = 2;
                }

                var positions = trajectory.GetBallTrajectory((Measure<Time, Seconds>) 0.1).ToList();
                if (indexVal <= 2)
                {
                    var normalizedTrajectory = CalculateNormalizedTrajectory(polynomOrder, positions, startPos, rotateTo,
                        indexVal == 0 ? "Flight" : "Bounce");

                    fittedTrajectories.Add(normalizedTrajectory);
                }
                else
                {
                    var rollPositions = new List<BallPosition>();

                    for (var i = 0; i < positions.Count; i++)
                    {
                        var pos = positions[i];
                        var time = pos.Time;
                        // Roll samples keep X and Z but take landingHeight as Y, so the roll fit
                        // lies flat.
                        var point = new Vector3D<Length, Meters>
                        {
                            X = positions[i].Position.X,
                            Y = (Measure<Length, Meters>) landingHeight,
                            Z = positions[i].Position.Z
                        };

                        rollPositions.Add(new BallPosition(time, point));
                    }

                    rollTrajectory.AddRange(rollPositions);
                }

                indexVal++;
            }

            if (rollTrajectory.Any())
            {
                // ToArray passes a copy, so the in-place rotation in CalculateNormalizedTrajectory
                // leaves rollTrajectory untouched.
                var normalizedTrajectory = CalculateNormalizedTrajectory(1, rollTrajectory.ToArray(), startPos, rotateTo, "Roll");
                fittedTrajectories.Add(normalizedTrajectory);
            }

            var firstItem = fittedTrajectories.First();

            var firstPos = firstItem.GetBallTrajectory((Measure<Time, Seconds>) 0.1f).First().Position;
            var firstX = firstPos.X;

            firstItem = fittedTrajectories.First();
            firstPos = firstItem.GetBallTrajectory((Measure<Time, Seconds>) 0.1f).First().Position;
            var firstZ = firstPos.Z;

            // Example: startPos[0] = 2 and a first sample at X = 0.5 give xOffset = 1.5. It is
            // added to every fit's constant term, so all segments move together and stay joined.
            var xOffset = (float) (double) ((Measure<Length, Meters>) startPos[0] - firstX);
            var zOffset = (float) (double) ((Measure<Length, Meters>) startPos[2] - firstZ);
            foreach (var item in fittedTrajectories)
            {
                item.XFit.Coefficients[0] += xOffset;
                // Y is not measured against the first sample: startPos[1] is added as is to every
                // height.
                item.YFit.Coefficients[0] += startPos[1];
                item.ZFit.Coefficients[0] += zOffset;
            }

            return fittedTrajectories.ToArray();
        }

        /// <summary>
        /// Thins the points, rotates them in the X/Z plane by the start-to-target angle, and fits
        /// each axis against time. The fit's time range is used for all four intervals. The
        /// positions list may be replaced in place, so the caller's list can change.
        /// </summary>
        private static BallTrajectory CalculateNormalizedTrajectory(int order, IList<BallPosition> positions,
            double[] startPosition, double[] rotateTo, string kind)
        {
            // Minimize may return the same list or a new thinned array, and the rotation below
            // writes into whichever it returned.
            positions = Minimize(positions);

            if (startPosition != null)
            {
                // rotate to face target
                var xDelta = rotateTo[0] - startPosition[0];
                var zDelta = rotateTo[2] - startPosition[2];
                // theta is the start-to-target direction in the X/Z plane, measured from the X
                // axis. Example: a target straight along +Z gives π/2.
                var theta = Math.Atan2(zDelta, xDelta);
                double[,] matrix = {
                    {Math.Cos(theta), -Math.Sin(theta), startPosition[2]},
                    {Math.Sin(theta), Math.Cos(theta), startPosition[0]},
                    {0, 0, 1}
                };

                var cloud = positions.Select(i => new[] {i.Position.X.Value, i.Position.Z.Value}).ToArray();

                // apply rotation
                var rotatedCloud = RotatePointCloud(cloud, matrix);

                for (var i = 0; i < positions.Count; i++)
                {
                    var pos = positions[i];
                    var time = pos.Time;
                    // RotatePointCloud returns each point reversed. Index 1 holds cos·X − sin·Z +
                    // startPosition[2] and becomes X, and index 0 holds sin·X + cos·Z +
                    // startPosition[0] and becomes Z. Example: with origin start, target (1, 0, 1)
                    // and X = 1, Z = 0, both come out near 0.707.
                    var point = new Vector3D<Length, Meters>
                    {
                        X = (Measure<Length, Meters>) rotatedCloud[i][1],
                        Y = pos.Position.Y,
                        Z = (Measure<Length, Meters>) rotatedCloud[i][0]
                    };

                    positions[i] = new BallPosition(time, point);
                }
            }

            // Item1 to Item3 hold the X, Y and Z coefficients, and the first and last entries of
            // Item4 become the shared time interval.
            var points = PolynomialHelper.Create3DFit(order, positions);

            var min = points.Item4.First();
            var max = points.Item4.Last();

            var returnValue = new BallTrajectory(kind,
                new PolynomialFit<Length, Meters>(points.Item1),
                new PolynomialFit<Length, Meters>(points.Item2),
                new PolynomialFit<Length, Meters>(points.Item3),
                new Interval<Time, Seconds>(min, max),
                new Interval<Time, Seconds>(min, max),
                new Interval<Time, Seconds>(min, max),
                new Interval<Time, Seconds>(min, max));
            return returnValue;
        }

        /// <summary>
        /// Does the same rotation and fit as CalculateNormalizedTrajectory, but without thinning.
        /// The rotated points are written back into the caller's list. A null startPosition skips
        /// rotation.
        /// </summary>
        public static BallTrajectory CreateTrajectoryFromBallPositions(int order, List<BallPosition> positions,
            double[] startPosition, double[] rotateTo, string kind)
        {
            if (startPosition != null)
            {
                // rotate to face target
                var xDelta = rotateTo[0] - startPosition[0];
                var zDelta = rotateTo[2] - startPosition[2];
                var theta = Math.Atan2(zDelta, xDelta);

                double[,] matrix =
                {
                    {Math.Cos(theta), -Math.Sin(theta), startPosition[2]},
                    {Math.Sin(theta), Math.Cos(theta), startPosition[0]},
                    {0, 0, 1}
                };

                var cloud = positions.Select(i => new[] {i.Position.X.Value, i.Position.Z.Value}).ToArray();

                // apply rotation
                var rotatedCloud = RotatePointCloud(cloud, matrix);

                for (var i = 0; i < positions.Count; i++)
                {
                    var pos = positions[i];
                    var time = pos.Time;
                    var point = new Vector3D<Length, Meters>
                    {
                        X = (Measure<Length, Meters>) rotatedCloud[i][1],
                        Y = pos.Position.Y,
                        Z = (Measure<Length, Meters>) rotatedCloud[i][0]
                    };

                    positions[i] = new BallPosition(time, point);
                }
            }

            var points = PolynomialHelper.Create3DFit(order, positions);

            var min = points.Item4.First();
            var max = points.Item4.Last();

            var returnValue = new BallTrajectory(kind,
                new PolynomialFit<Length, Meters>(points.Item1),
                new PolynomialFit<Length, Meters>(points.Item2),
                new PolynomialFit<Length, Meters>(points.Item3),
                new Interval<Time, Seconds>(min, max),
                new Interval<Time, Seconds>(min, max),
                new Interval<Time, Seconds>(min, max),
                new Interval<Time, Seconds>(min, max));
            return returnValue;
        }

        /// <summary>
        /// Lists of 10 or fewer points, or of 25 or fewer, or with an estimated step above 0.015 s,
        /// come back unchanged. The step is the average of the gaps 0→1 and 4→5.
        /// </summary>
        private static IList<BallPosition> Minimize(IList<BallPosition> trajectoryPoints)
        {
            var count = trajectoryPoints.Count;
            if (count <= 10)
            {
                return trajectoryPoints;
            }

            var diff1 = trajectoryPoints[1].Time - trajectoryPoints[0].Time;
            var diff2 = trajectoryPoints[5].Time - trajectoryPoints[4].Time;
            var ret = new List<BallPosition>();
            var averageDiff = (diff1 + diff2) / 2d;
            if (averageDiff <= (Measure<Time, Seconds>) 0.015 && count > 25)
            {
                int removeNumber;

                // Fewer than 100 points keeps every third point, 100 to 600 keeps every fourth,
                // and more than 600 keeps every fifth.
                if (count / 4 < 25)
                {
                    removeNumber = 3;
                }
                else if (count > 600)
                {
                    removeNumber = 5;
                }
                else
                {
                    removeNumber = 4;
                }

                ret.AddRange(trajectoryPoints);
                // Removing from the top down keeps lower indices valid. Indices 0–3 and the last
                // three always stay. Example: with 30 points and removeNumber 3, i runs from 26 to
                // 4 and keeps 6, 9, …, 24, so 14 points remain.
                for (var i = count - 4; i > 3; i--)
                {
                    if (i % removeNumber > 0)
                    {
                        ret.RemoveAt(i);
                    }
                }

                return ret.ToArray();
            }

            return trajectoryPoints;
        }

        /// <summary>
        /// Each two-entry row [a, b] is extended to [a, b, 1] and multiplied by the 3x3 matrix. The
        /// homogeneous row is dropped, and each result column is returned reversed as [second,
        /// first] by the double[] Reverse below.
        /// </summary>
        public static double[][] RotatePointCloud(double[][] input, double[,] r)
        {
            // Create our 2xN matrix of data to rotate
            var data = DenseMatrix.OfRowArrays(input).Transpose();

            // Create our 3x3 rotation matrix
            var rotate = DenseMatrix.OfArray(r);

            // Create a row of 1s and insert below the data matrix
            var ones = Vector<double>.Build.Dense(data.ColumnCount, 1.0);
            data = data.InsertRow(data.RowCount, ones);

            // Multiply our rotation matrix by our orgin data matrix
            var rotatedOutput = rotate * data;

            // Remove bottome row of 1s
            rotatedOutput = rotatedOutput.RemoveRow(data.RowCount - 1);

            return rotatedOutput.ToColumnArrays().Select(c => c.Reverse()).ToArray();
        }

        /// <summary>
        /// Returns a new reversed array and leaves x unchanged; an empty array gives an empty
        /// array.
        /// </summary>
        public static double[] Reverse(this double[] x)
        {
            var y = new double[x.Length];
            var i = x.Length - 1;
            var j = i;
            for (var c = 0; c < i + 1; c++)
            {
                y[c] = x[j];
                j--;
            }

            return y;
        }
    }
}
