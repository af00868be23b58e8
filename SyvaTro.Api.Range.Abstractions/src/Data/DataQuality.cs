/*
 * Quality flags for a stroke, filled from the stroke's raw DataQuality JSON after deserialization.
 */
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class DataQuality
	{
		public List<string> ReducedAccuracy { get; set; }

		public bool SimulatedFlatShot { get; set; }

		public bool PotentialGhost { get; set; }

		public bool FlatShotWarning { get; set; }
	}
}
