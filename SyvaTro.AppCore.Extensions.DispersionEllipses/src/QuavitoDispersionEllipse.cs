using System;
using System.Numerics;
using SkiaSharp;

namespace SyvaTro.AppCore.Extensions.DispersionEllipses
{
	/// <summary>
	/// The spread of a group of points on a plane: the center in the plane's coordinates (on the
	/// ground world X and Z), Width along the main axis, which is turned by Angle degrees the way
	/// SKCanvas.RotateDegrees turns, and Height across it. The default value stands for no ellipse.
	/// </summary>
	public readonly record struct QuavitoDispersionEllipse(float CenterX, float CenterY, float Width, float Height, float Angle, int PointCount, float AverageY = 0, bool IsNormalized = false)
	{
		public static QuavitoDispersionEllipse Default => default;

		/// <summary>
		/// A spread needs at least two points.
		/// </summary>
		public bool IsVisible => PointCount > 1;

		public Vector3 CenterVector => new Vector3(CenterX, AverageY, CenterY);

		public QuavitoDispersionEllipse UpdateAverageY(float averageY) => this with { AverageY = averageY };

		public QuavitoDispersionEllipse UpdateNormalized(bool isNormalized) => this with { IsNormalized = isNormalized };

		/// <summary>
		/// The ellipse around (0, 0), not turned. A ringWidth of 0 gives the whole oval; a larger
		/// one gives a ring of that width inside the outline, for a filling paint. Each axis is at
		/// least its minimum and then grows by extraSize.
		/// </summary>
		public SKPath GetEllipsePath(float ringWidth, float minimumWidth = 0, float minimumHeight = 0, float extraSize = 0)
		{
			var radiusX = (Math.Max(Width, minimumWidth) + extraSize) / 2;
			var radiusY = (Math.Max(Height, minimumHeight) + extraSize) / 2;

			var path = new SKPath();
			path.AddOval(new SKRect(-radiusX, -radiusY, radiusX, radiusY));
			if (ringWidth > 0)
			{
				var innerX = Math.Max(0, radiusX - ringWidth);
				var innerY = Math.Max(0, radiusY - ringWidth);
				path.FillType = SKPathFillType.EvenOdd;
				path.AddOval(new SKRect(-innerX, -innerY, innerX, innerY));
			}

			return path;
		}
	}
}
