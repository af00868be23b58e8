/*
 * GetRowMajor emits the matrix column by column, starting with M11, M21, M31, M41; GetColumnMajor
 * emits it row by row, in field order.
 */
using System.Numerics;

namespace SyvaTro.Graphics3D
{
	internal static class NumericsHelper
	{
		public static float[] GetRowMajor(this Matrix4x4 m) => new[] { m.M11, m.M21, m.M31, m.M41, m.M12, m.M22, m.M32, m.M42, m.M13, m.M23, m.M33, m.M43, m.M14, m.M24, m.M34, m.M44 };
		public static float[] GetColumnMajor(this Matrix4x4 m) => new[] { m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44 };
	}
}
