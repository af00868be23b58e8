/*
 * Extends the shared golf measurement with simulator-only distances, carry and total as actually
 * measured and the target, all in meters and left null when absent.
 */
using Newtonsoft.Json;
#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Simulator
{
	public class Measurement : Golf.Measurement, IMeasurement, Golf.IMeasurement
	{
		public virtual Measure<Units.Length, Units.Meters>? CarryActual { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? TotalActual { get; set; }
		
		public virtual Measure<Units.Length, Units.Meters>? TargetDistance { get; set; }
	}
}

#pragma warning restore 1591
