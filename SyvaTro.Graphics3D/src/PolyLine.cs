/*
 * An immutable sequence of points with a flag that marks it closed; closure is recorded by the
 * flag, not by repeating the first point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace SyvaTro.Graphics3D
{
	public readonly struct PolyLine : IReadOnlyList<Vector3>, IEquatable<PolyLine>
	{
		private readonly Vector3[] _points;
		public bool IsClosed { get; }

		/// <summary>
		/// The array is taken without a copy; the public constructors copy first, so Close shares
		/// one array between the open and closed values.
		/// </summary>
		private PolyLine(bool isClosed, Vector3[] points)
		{
			_points = points;
			IsClosed = isClosed;
		}

		public PolyLine(params Vector3[] points)
			: this(false, points.ToArray())
		{
		}

		public PolyLine(IEnumerable<Vector3> points)
			: this(false, points.ToArray())
		{
		}

		/// <Returns>closed version of <see cref="PolyLine"/></Returns>
		public PolyLine Close()
		{
			if (!IsClosed)
				return new PolyLine(true, _points);

			return this;
		}

		public int Count => _points.Length;
		public Vector3 this[int index] => _points[index];

		public IEnumerator<Vector3> GetEnumerator() => ((IEnumerable<Vector3>)_points).GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => _points.GetEnumerator();

		public override bool Equals(object obj)
		{
			if (obj is PolyLine polyLine)
			{
				return Equals(polyLine);
			}

			return false;
		}

		public bool Equals(PolyLine other)
		{
			// Arrays compare by reference, so two lines are equal only when they share a backing
			// array and have the same IsClosed; a line and its Close() share the array but still
			// differ.
			return EqualityComparer<Vector3[]>.Default.Equals(_points, other._points)
				&& IsClosed == other.IsClosed;
		}
		public static bool operator ==(PolyLine left, PolyLine right) => left.Equals(right);
		public static bool operator !=(PolyLine left, PolyLine right) => !(left == right);
		public override int GetHashCode()
		{
			// Hashes the array reference together with the flag, which keeps it consistent with
			// Equals.
			return (_points, IsClosed).GetHashCode();
		}
	}
}
