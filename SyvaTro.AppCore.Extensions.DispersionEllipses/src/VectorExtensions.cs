/*
 * Adds DistanceTo extension methods that return the Euclidean distance between two Vector3 or two
 * Vector2 values.
 */
using System.Numerics;

namespace SyvaTro.AppCore.Extensions.DispersionEllipses
{
	internal static class VectorExtensions
	{
		public static float DistanceTo(this Vector3 from, Vector3 to) => Vector3.Distance(from, to);

		public static float DistanceTo(this Vector2 from, Vector2 to) => Vector2.Distance(from, to);
	}
}
