using System;
using System.Linq;

namespace SyvaTro.AppCore.Extensions.DispersionEllipses
{
	public static class QuavitoDispersionEllipseCalculation
	{
		/// <summary>
		/// Each axis spans this many standard deviations on either side of the center.
		/// </summary>
		private const double StandardDeviations = 2;

		/// <summary>
		/// The ellipse of the points' covariance: its axes lie along the directions of largest and
		/// smallest spread. For example points at x = 0 and x = 2 on one line give a center of 1, a
		/// Width of 4 (±2 deviations of 1) and a Height of 0, raised to minimumSize. No points give
		/// the default ellipse.
		/// </summary>
		public static QuavitoDispersionEllipse CalculateDispersionEllipse(float[] xValues, float[] yValues, float minimumSize)
		{
			var count = Math.Min(xValues.Length, yValues.Length);
			if (count == 0)
				return QuavitoDispersionEllipse.Default;

			var centerX = xValues.Take(count).Average();
			var centerY = yValues.Take(count).Average();

			double varianceX = 0, varianceY = 0, covariance = 0;
			for (var i = 0; i < count; i++)
			{
				var dx = xValues[i] - centerX;
				var dy = yValues[i] - centerY;
				varianceX += dx * dx;
				varianceY += dy * dy;
				covariance += dx * dy;
			}

			varianceX /= count;
			varianceY /= count;
			covariance /= count;

			// Eigenvalues of the 2x2 covariance matrix, and the direction of the larger one.
			var halfTrace = (varianceX + varianceY) / 2;
			var root = Math.Sqrt(Math.Max(0, halfTrace * halfTrace - (varianceX * varianceY - covariance * covariance)));
			var angle = 0.5 * Math.Atan2(2 * covariance, varianceX - varianceY);

			var width = (float)(2 * StandardDeviations * Math.Sqrt(halfTrace + root));
			var height = (float)(2 * StandardDeviations * Math.Sqrt(Math.Max(0, halfTrace - root)));

			return new QuavitoDispersionEllipse(centerX, centerY, Math.Max(width, minimumSize), Math.Max(height, minimumSize),
				(float)(angle * 180 / Math.PI), count);
		}
	}
}
