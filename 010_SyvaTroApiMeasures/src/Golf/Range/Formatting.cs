using System;
using System.Resources;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Range
{
	/// <summary>
	/// Range presets add kilometers per hour, so EuropeanKilometer exists only here, not for
	/// simulator or putting.
	/// </summary>
	public static class Formatting
	{
		public static readonly ITitleService Titles;
		
		private static readonly MeasurementFormatInfo<IMeasurement> MilesPerHour;
		
		private static readonly MeasurementFormatInfo<IMeasurement> KilometersPerHour;
		
		private static readonly MeasurementFormatInfo<IMeasurement> YardsFeet;
		
		private static readonly MeasurementFormatInfo<IMeasurement> FeetInches;
		
		public static readonly MeasurementFormatInfo<IMeasurement> Metric;
		
		public static readonly MeasurementFormatInfo<IMeasurement> European;
		public static readonly MeasurementFormatInfo<IMeasurement> Us;
		public static readonly MeasurementFormatInfo<IMeasurement> Japanese;
		public static readonly MeasurementFormatInfo<IMeasurement> Korean;
		public static readonly MeasurementFormatInfo<IMeasurement> EuropeanKilometer;
		
		/// <summary>
		/// Shared mutable default; setting it changes output for all range readings.
		/// </summary>
		public static MeasurementFormatInfo<IMeasurement> Current { get; set; }
	}
}

#pragma warning restore 1591
