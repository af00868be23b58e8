/*
 * Works with polynomials stored as coefficient arrays, constant term first, which is the order
 * MathNet's Fit.Polynomial returns and Eval expects. Create3DFit fits x, y and z separately
 * against time. Eval3D and the Expand methods sample those fits. NewtonRaphson combines
 * Differentiate and Eval to find where a fitted coordinate reaches a target value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.LinearRegression;
using SyvaTro.Api.Measures;

namespace SyvaTro.SkiaCore.Helper
{
    public class PolynomialHelper
    {
        public static List<Tuple<double, double, double, double>> Expand3D(double[] xFit, double[] yFit, double[] zFit, double t0, double t1, double ti)
        {
            var answer = new List<Tuple<double, double, double, double>>();
            // ti must be positive, or the loop never ends. Because t is accumulated, t1 itself is
            // included only if the running floating-point sum does not overshoot it.
            for (double t = t0; t <= t1; t += ti)
            {
                var x = Eval(xFit, t);
                var y = Eval(yFit, t);
                var z = Eval(zFit, t);

                answer.Add(new Tuple<double, double, double, double>(x, y, z, t));
            }
            return answer;
        }

        public static double[] Expand(double[] p, double t0, double t1, double ti)
        {
            var answer = new List<double>();
            // Samples strictly below t1, then always appends t1 exactly: t0 = 0, t1 = 1, ti = 0.4
            // yields values at 0, 0.4, 0.8 and 1.
            for (double t = t0; t < t1; t += ti)
            {
                answer.Add(Eval(p, t));
            }
            answer.Add(Eval(p, t1));

            return answer.ToArray();
        }

        public static double[] Eval3D(double[] xFit, double[] yFit, double[] zFit, double t)
        {
            var x = Eval(xFit, t);
            var y = Eval(yFit, t);
            var z = Eval(zFit, t);
            return new[] { x, y, z };
        }

        public static double Eval(double[] p, double x)
        {
            var size = p.Length;
            // Horner's rule from the highest coefficient down: for p = {1, 2, 3} and x = 2 it
            // computes 3, then 2 + 3*2 = 8, then 1 + 8*2 = 17. An empty array throws
            // IndexOutOfRangeException.
            var answer = p[size - 1];
            for (var power = 1; power < size; power++)
            {
                answer = p[size - 1 - power] + (answer * x);
            }
            return answer;
        }

        public static double[] Differentiate(double[] p)
        {
            // A constant or empty polynomial has the derivative {0}.
            if (p.Length <= 1)
            {
                return new double[1];
            }
            // Skip builds a new array, so the caller's array is untouched. Entry i now holds the
            // coefficient of x^(i+1) and is multiplied by i + 1, so {1, 2, 3} becomes {2, 6}.
            p = p.Skip(1).ToArray();
            for (var i = 1; i < p.Length; i++)
            {
                p[i] = p[i] * (i + 1);
            }

            return p;
        }

        public static Tuple<double[], double[], double[], double[]> Create3DFit(int order, IList<BallPosition> positions)
        {
            var times = positions.Select(t => t.Time!.Value).ToArray();
            var xs = positions.Select(t => t.Position.X!.Value).ToArray();
            var ys = positions.Select(t => t.Position.Y!.Value).ToArray();
            var zs = positions.Select(t => t.Position.Z!.Value).ToArray();

            // Lowers the order to one less than the sample count so the fit is determined; e.g. 3
            // samples with order 5 become order 2.
            if (times.Length <= order)
            {
                order = times.Length - 1;
            }
            var xFit = Fit.Polynomial(times, xs, order, DirectRegressionMethod.QR);
            var yFit = Fit.Polynomial(times, ys, order, DirectRegressionMethod.QR);
            var zFit = Fit.Polynomial(times, zs, order, DirectRegressionMethod.QR);

            return new Tuple<double[], double[], double[], double[]>(xFit, yFit, zFit, times);
        }

        public static Tuple<double, double, double[]> NewtonRaphson(double[] polynomial, double valAtGuess, double guess,
            double targetValue, int iterations = 10, double precision = .05)
        {
            // The copy lets the target be subtracted from the constant term without changing the
            // caller's polynomial. The root of this shifted polynomial is where the original
            // equals targetValue.
            double[] polyMinusTargetVal = new List<double>(polynomial).ToArray();
            polyMinusTargetVal[0] = polyMinusTargetVal[0] - targetValue;
            var derivitive = Differentiate(polyMinusTargetVal);

            var val = valAtGuess;
            var newGuess = guess;
            var iter = 0;
            while (iter++ < iterations)
            {
                // Newton step. The loop stops early once the original polynomial at the new guess
                // is within precision of the target. With iterations at 0, the method returns
                // valAtGuess and the guess unchanged.
                newGuess = guess - (Eval(polyMinusTargetVal, guess) / Eval(derivitive, guess));
                val = Eval(polynomial, newGuess);
                guess = newGuess;
                if (Math.Abs(val - targetValue) < precision)
                {
                    break;
                }
            }

            return new Tuple<double, double, double[]>(val, guess, derivitive);
        }
    }
}
