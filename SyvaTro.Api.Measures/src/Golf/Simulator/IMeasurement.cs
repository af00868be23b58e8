#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Simulator
{
	/// <summary>
	/// The simulator-only distances that Measurement adds to the shared golf reading.
	/// </summary>
	public interface IMeasurement
	{
		Measure<Units.Length, Units.Meters>? CarryActual { get; set; }
		
		Measure<Units.Length, Units.Meters>? TotalActual { get; set; }
		
		Measure<Units.Length, Units.Meters>? TargetDistance { get; set; }
	}
}

#pragma warning restore 1591
