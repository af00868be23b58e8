/*
 * An immutable list of polylines handled together as one shape, whose equality rests on the
 * identity of its backing array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SyvaTro.Graphics3D
{
	public readonly struct Geometry : IReadOnlyList<PolyLine>, IEquatable<Geometry>
	{
		private readonly PolyLine[] _lines;

		public Geometry(IEnumerable<PolyLine> lines)
		{
			// Both constructors copy their input, so later changes to the caller's array or
			// sequence do not reach this geometry.
			_lines = lines.ToArray();
		}

		public Geometry(params PolyLine[] lines)
		{
			_lines = new PolyLine[lines.Length];
			lines.CopyTo(_lines, 0);
		}

		public int Count => _lines.Length;
		public PolyLine this[int index] => _lines[index];

		public IEnumerator<PolyLine> GetEnumerator() => ((IEnumerable<PolyLine>)_lines).GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => _lines.GetEnumerator();

		public override bool Equals(object obj)
		{
			if (obj is Geometry geometry)
			{
				return Equals(geometry);
			}

			return false;
		}
		public bool Equals(Geometry other)
		{
			// The default comparer for arrays compares references, so only copies of the same
			// Geometry value are equal; two geometries built separately from identical lines are
			// not.
			return EqualityComparer<PolyLine[]>.Default.Equals(_lines, other._lines);
		}
		public static bool operator ==(Geometry left, Geometry right) => left.Equals(right);
		public static bool operator !=(Geometry left, Geometry right) => !(left == right);
		public override int GetHashCode()
		{
			// The hash also depends only on the array reference, which keeps it consistent with
			// Equals.
			return 1617723357 + EqualityComparer<PolyLine[]>.Default.GetHashCode(_lines);
		}
	}
}
