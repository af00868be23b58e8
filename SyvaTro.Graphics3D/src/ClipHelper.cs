using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace SyvaTro.Graphics3D
{
	/// <summary>
	/// Clips world-space points and lines against planes; a point is kept where every plane's
	/// DotCoordinate is zero or more. Built from a view-projection, the planes are the near and the
	/// far plane, so points behind the camera never reach the perspective divide. Sideways the
	/// canvas itself clips.
	/// </summary>
	public class ClipHelper
	{
		public IReadOnlyCollection<Plane> ClipPlanes { get; }

		public ClipHelper(IReadOnlyCollection<Plane> clipPlanes)
		{
			ClipPlanes = clipPlanes;
		}

		public ClipHelper(Matrix4x4 m)
		{
			var near = new Plane(m.M13, m.M23, m.M33, m.M43);
			var far = new Plane(m.M14 - m.M13, m.M24 - m.M23, m.M34 - m.M33, m.M44 - m.M43);

			// An infinite far plane has no normal and keeps everything, so it is left out.
			ClipPlanes = far.Normal == Vector3.Zero ? new[] { near } : new[] { near, far };
		}

		public bool TestPoint(Vector3 point) => ClipPlanes.All(p => Plane.DotCoordinate(p, point) >= 0);

		/// <summary>
		/// Returns the visible runs of each line; a closed line also gets its closing edge. A line
		/// that leaves and re-enters the visible space is split into several runs.
		/// </summary>
		public IEnumerable<IEnumerable<Vector3>> ClipPath(IEnumerable<PolyLine> lines)
		{
			IEnumerable<List<Vector3>> runs = lines
				.Where(l => l.Count > 0)
				.Select(l => l.IsClosed ? l.Append(l[0]).ToList() : l.ToList());

			foreach (var plane in ClipPlanes)
			{
				runs = runs.SelectMany(run => ClipRun(run, plane)).ToList();
			}

			return runs.Where(r => r.Count > 1).ToList();
		}

		/// <summary>
		/// Sutherland–Hodgman: the visible part of the polygon, closed implicitly.
		/// </summary>
		public IEnumerable<Vector3> ClipPolygon(PolyLine polygon)
		{
			var points = polygon.ToList();
			foreach (var plane in ClipPlanes)
			{
				var clipped = new List<Vector3>();
				for (var i = 0; i < points.Count; i++)
				{
					var from = points[i];
					var to = points[(i + 1) % points.Count];
					var dFrom = Plane.DotCoordinate(plane, from);
					var dTo = Plane.DotCoordinate(plane, to);

					if (dFrom >= 0)
						clipped.Add(from);
					if ((dFrom >= 0) != (dTo >= 0))
						clipped.Add(Intersect(from, to, dFrom, dTo));
				}
				points = clipped;
			}

			return points;
		}

		private static IEnumerable<List<Vector3>> ClipRun(List<Vector3> run, Plane plane)
		{
			var current = new List<Vector3>();
			for (var i = 0; i < run.Count; i++)
			{
				var d = Plane.DotCoordinate(plane, run[i]);
				if (i > 0)
				{
					var dPrevious = Plane.DotCoordinate(plane, run[i - 1]);
					if ((dPrevious >= 0) != (d >= 0))
						current.Add(Intersect(run[i - 1], run[i], dPrevious, d));
				}

				if (d >= 0)
				{
					current.Add(run[i]);
				}
				else if (current.Count > 0)
				{
					yield return current;
					current = new List<Vector3>();
				}
			}

			if (current.Count > 0)
				yield return current;
		}

		private static Vector3 Intersect(Vector3 from, Vector3 to, float dFrom, float dTo) => Vector3.Lerp(from, to, dFrom / (dFrom - dTo));
	}
}
