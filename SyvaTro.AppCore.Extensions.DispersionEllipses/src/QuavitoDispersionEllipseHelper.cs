using System;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;

namespace SyvaTro.AppCore.Extensions.DispersionEllipses
{
	/// <summary>
	/// Keeps the landing points of one group by trajectory id and recomputes the group's ellipse on
	/// the ground (X and Z) after every change.
	/// </summary>
	public class QuavitoDispersionEllipseHelper
	{
		public Guid GroupId { get; set; }

		public bool DrawsEllipse { get; set; } = true;

		public ImmutableDictionary<Guid, Vector3> Points { get; private set; } = ImmutableDictionary<Guid, Vector3>.Empty;

		public QuavitoDispersionEllipse DispersionEllipse { get; private set; }

		/// <summary>
		/// The ellipse of the points as last projected to pixels, set by the renderer for hit tests.
		/// </summary>
		public QuavitoDispersionEllipse PixelDispersionEllipse { get; set; }

		/// <summary>
		/// Raised after a change that was not silent, with the id of the added point if any.
		/// </summary>
		public event EventHandler<Guid?> OnUpdateEllipseDone;

		public void Reset(bool silent = true)
		{
			Points = ImmutableDictionary<Guid, Vector3>.Empty;
			UpdateEllipse(silent);
		}

		/// <summary>
		/// A point added again under the same id replaces the earlier one.
		/// </summary>
		public void Add(Vector3 point, Guid id, bool silent = false)
		{
			Points = Points.SetItem(id, point);
			UpdateEllipse(silent, id);
		}

		private void UpdateEllipse(bool silent, Guid? id = null)
		{
			var points = Points.Values.ToArray();
			var ellipse = QuavitoDispersionEllipseCalculation.CalculateDispersionEllipse(points.Select(p => p.X).ToArray(), points.Select(p => p.Z).ToArray(), 0);
			DispersionEllipse = ellipse.UpdateAverageY(points.DefaultIfEmpty().Average(p => p.Y));

			if (!silent)
				OnUpdateEllipseDone?.Invoke(this, id);
		}
	}
}
