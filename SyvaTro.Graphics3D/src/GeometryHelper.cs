/*
 * Extension and factory methods that pass points, polylines and geometries through a matrix, add
 * points to polylines by linear interpolation, and build squares, circles and ellipses in the XZ
 * plane at Y = 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace SyvaTro.Graphics3D
{
	public static class GeometryHelper
	{
		public static Vector3[] Transform(Vector3[] points, Matrix4x4 transform)
		{
			// With an identity matrix the input comes back as it is, as the same array instance
			// with no copy.
			if (transform.IsIdentity)
				return points;

			return points.Select(v => Vector3.Transform(v, transform)).ToArray();
		}

		public static PolyLine Transform(this PolyLine polyLine, Matrix4x4 transform)
		{
			if (transform.IsIdentity)
				return polyLine;

			var newPoints = new PolyLine(polyLine.Select(v => Vector3.Transform(v, transform)));

			// The PolyLine constructor always produces an open line, so closed input has to be
			// closed again.
			if (!polyLine.IsClosed)
				return newPoints;

			return newPoints.Close();
		}

		public static Geometry Transform(this Geometry geometry, Matrix4x4 transform)
		{
			if (transform.IsIdentity)
				return geometry;

			return new Geometry(geometry.Select(p => Transform(p, transform)));
		}

		public static PolyLine Interpolate(this PolyLine line, int resolution = 1)
		{
			if (resolution < 1)
				throw new ArgumentOutOfRangeException(nameof(resolution));

			// The result is open even when the input is closed, and the edge from the last point
			// back to the first gets no inserted points.
			return new PolyLine(InterpolateImpl(line, resolution));
		}

		private static IEnumerable<Vector3> InterpolateImpl(IEnumerable<Vector3> line, int resolution)
		{
			Vector3 last = new Vector3();

			bool first = true;
			foreach (var newPos in line)
			{
				if (first)
				{
					last = newPos;
					first = false;
					yield return last;
					continue;
				}

				var direction = newPos - last;

				for (int i = 1; i <= resolution; i++)
				{
					// Inserted points sit at the fractions i/(resolution+1) of each segment:
					// resolution 3 gives 0.25, 0.5 and 0.75, so (0,0,0)→(4,0,0) gains (1,0,0),
					// (2,0,0) and (3,0,0).
					var progress = i / (resolution + 1f);
					var interpolated = last + progress * direction;

					yield return interpolated;
				}

				last = newPos;
				yield return newPos;
			}
		}

		/// <summary>
		/// Four corners; closing supplies the fourth edge back to the start.
		/// </summary>
		public static PolyLine CreateSquare() => new PolyLine(new Vector3(-1f, 0, -1f), new Vector3(1f, 0, -1f), new Vector3(1f, 0, 1f), new Vector3(-1f, 0, 1f)).Close();

		public static PolyLine CreateCircle(int divisions, Matrix4x4 transform, bool isClosed = true)
		{
			// There are divisions + 1 angles from 0 to 2π, so the final point repeats the first;
			// before the transform each point is (sin, 0, cos), starting at +Z. With divisions 4
			// the points are +Z, +X, −Z, −X, +Z.
			var circle = new PolyLine(Enumerable.Range(0, divisions + 1)
				.Select(j => new { j, r = j / (double)divisions * (2 * Math.PI) })
				.Select(angle => new { angle, sinr = (float)Math.Sin(angle.r) })
				.Select(sine => new { sine, cos = (float)Math.Cos(sine.angle.r) })
				.Select(sineAndCosine => Vector3.Transform(new Vector3(sineAndCosine.sine.sinr, 0, sineAndCosine.cos), transform)));

			if (!isClosed)
				return circle;

			return circle.Close();
		}

		public static PolyLine CreateCircle(float radius, int divisions, bool isClosed = true) => CreateCircle(divisions, Matrix4x4.CreateScale(radius), isClosed);
		/// <summary>
		/// X and Z are scaled separately, and Y keeps a scale of 1.
		/// </summary>
		public static PolyLine CreateEllipse(float radiusX, float radiusZ, int divisions, bool isClosed = true) => CreateCircle(divisions, Matrix4x4.CreateScale(radiusX, 1, radiusZ), isClosed);
	}
}
