/*
 * Float wrappers over System.Math, together with degree/radian conversion and conversion between
 * vertical and horizontal field of view for a given viewport size.
 */
using System;

namespace SyvaTro.Graphics3D
{
	public static class MathF
	{
		public const float PI = (float)Math.PI;
		public const float PI2 = PI / 2;

		private const float Deg2Rad = PI / 180;
		public static float Cos(float d) => (float)Math.Cos(d);
		public static float Sin(float d) => (float)Math.Sin(d);
		public static float Tan(float d) => (float)Math.Tan(d);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);

		public static float DegreesToRadians(float degrees) => degrees * Deg2Rad;
		public static float RadiansToDegrees(float radians) => radians / Deg2Rad;


		/// <summary>
		/// Computes 2·atan(tan(v/2)·width/height): a 90° vertical view at 16:9 gives about 121.3°
		/// horizontal, and equal width and height return the input angle.
		/// </summary>
		public static float VerticalToHorizontalFieldOfView(float verticalFieldOfViewDegrees, float width, float height)
			=> RadiansToDegrees(2 * Atan(Tan(DegreesToRadians(verticalFieldOfViewDegrees) / 2) * width / height));
		public static float HorizontalToVerticalFieldOfView(float horizontalFieldOfViewDegrees, float width, float height)
			=> RadiansToDegrees(2 * Atan(Tan(DegreesToRadians(horizontalFieldOfViewDegrees) / 2) * height / width));
	}
}
