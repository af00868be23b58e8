using System.Numerics;

namespace SyvaTro.Graphics3D.Projection
{
	/// <summary>
	/// Radial lens distortion applied to normalised device coordinates; with both coefficients 0
	/// points are left where they are.
	/// </summary>
	public class LensDistortion
	{
		public float K1 { get; set; }
		public float K2 { get; set; }

		/// <summary>
		/// The radius is measured with x stretched by the aspect ratio, so the distortion is round
		/// on a non-square image.
		/// </summary>
		public Vector2 Apply(Vector2 point, float aspect)
		{
			if (K1 == 0 && K2 == 0)
				return point;

			var r2 = point.X * point.X * aspect * aspect + point.Y * point.Y;
			return point * (1 + K1 * r2 + K2 * r2 * r2);
		}
	}
}
