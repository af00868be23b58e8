/*
 * Small dense-matrix helpers on float[,] arrays indexed [row, column]; every method allocates and
 * returns a new array without changing its inputs. Inverse uses closed-form formulas and supports
 * only 1x1 to 3x3.
 */
using System;

namespace SyvaTro.Api.Devices.Numerics
{
	internal static class MatrixMath
	{
		// Matrix math functions start here --------------------------------------------------------------
		public static float[,] Identity(int length)
		{
			// A new float array starts at zero, so only the diagonal needs setting.
			float[,] X = new float[length, length];

			for (int i = 0; i < length; i++)
			{
				X[i, i] = 1;
			}

			return X;
		}

		public static float[,] Diagonal(params float[] diagonal)
		{
			float[,] X = new float[diagonal.Length, diagonal.Length];

			for (int i = 0; i < diagonal.Length; i++)
			{
				X[i, i] = diagonal[i];
			}

			return X;
		}

		/// <summary>
		/// An r×n matrix times an n×c matrix gives r×c, e.g. 2x3 times 3x1 gives 2x1; the sums
		/// accumulate with += because the result starts at zero.
		/// </summary>
		public static float[,] Multiply(this float[,] X, float[,] Y)
		{
			var XRows = X.GetLength(0);
			var XCols = X.GetLength(1);
			var YRows = Y.GetLength(0);
			var YCols = Y.GetLength(1);

			// Check Matrices are the right size for multiplication
			if (XCols != YRows)
			{
				throw new Exception("Dimension error in Matrix Multiply [,] * [,]");
			}

			var result = new float[XRows, YCols];

			for (int i = 0; i < XRows; i++)
			{
				for (int j = 0; j < YCols; j++)
				{
					for (int k = 0; k < XCols; k++)
					{
						result[i, j] += X[i, k] * Y[k, j];
					}
				}
			}

			return result;
		}

		public static float[,] Multiply(this float[,] X, float y)
		{
			var result = new float[X.GetLength(0), X.GetLength(1)];

			for (int i = 0; i < X.GetLength(0); i++)
			{
				for (int j = 0; j < X.GetLength(1); j++)
				{
					result[i, j] = X[i, j] * y;
				}
			}

			return result;
		}

		public static float[,] Transpose(this float[,] X)
		{
			var result = new float[X.GetLength(1), X.GetLength(0)];

			for (int i = 0; i < X.GetLength(0); i++)
			{
				for (int j = 0; j < X.GetLength(1); j++)
				{
					result[j, i] = X[i, j];
				}
			}

			return result;
		}

		public static float[,] Add(this float[,] X, float[,] Y)
		{
			// The result is sized from X; a smaller Y throws IndexOutOfRangeException, while extra
			// rows or columns in Y are ignored.
			var result = new float[X.GetLength(0), X.GetLength(1)];

			for (int i = 0; i < X.GetLength(0); i++)
			{
				for (int j = 0; j < X.GetLength(1); j++)
				{
					result[i, j] = X[i, j] + Y[i, j];
				}
			}

			return result;
		}

		public static float[,] Subtract(this float[,] X, float[,] Y)
		{
			var result = new float[X.GetLength(0), X.GetLength(1)];

			for (int i = 0; i < X.GetLength(0); i++)
			{
				for (int j = 0; j < X.GetLength(1); j++)
				{
					result[i, j] = X[i, j] - Y[i, j];
				}
			}

			return result;
		}

		public static float[,] Inverse(this float[,] x)
		{
			var l = x.GetLength(0);
			if (l != x.GetLength(1)) throw new Exception("Inverse only valid for square matrix");
			// Float division means a zero entry yields infinity instead of throwing.
			if (l == 1) return new float[,] { { 1 / x[0, 0] } };

			if (l == 2)
			{
				var a = x[0, 0];
				var b = x[0, 1];
				var c = x[1, 0];
				var d = x[1, 1];
				// Swaps the diagonal, negates the off-diagonal and divides by the determinant,
				// e.g. [[4,7],[2,6]] has det 10 and gives [[0.6,-0.7],[-0.2,0.4]]; a det of 0
				// gives infinities or NaN.
				var det = (a * d) - (b * c);
				return new float[,] { { d / det, -b / det }, { -c / det, a / det } };
			}

			if (l == 3)
			{
				var a = x[0, 0];
				var b = x[0, 1];
				var c = x[0, 2];
				var d = x[1, 0];
				var e = x[1, 1];
				var f = x[1, 2];
				var g = x[2, 0];
				var h = x[2, 1];
				var i = x[2, 2];

				// The determinant is expanded along the first row, and the returned matrix is the
				// adjugate (the transposed cofactors) divided by it.
				var det = (a * ((e * i) - (f * h))) - (b * ((d * i) - (f * g))) + (c * ((d * h) - (e * g)));
				return new float[,] { { ((e * i) - (f * h)) / det, ((c * h) - (b * i)) / det, ((b * f) - (c * e)) / det }, { ((f * g) - (d * i)) / det, ((a * i) - (c * g)) / det, ((c * d) - (a * f)) / det }, { ((d * h) - (e * g)) / det, ((b * g) - (a * h)) / det, ((a * e) - (b * d)) / det } };
			}

			throw new NotSupportedException("Inverse only supported for matrices up to 3x3");
		}
	}
}
