/*
 * Gathers putting format presets, each a MeasurementFormatInfo over IMeasurement, with a shared
 * title service; callers choose a public regional preset, and three unit-based presets stay
 * private to the class.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Putting
{
	public static class Formatting
	{
		public static readonly ITitleService Titles;
		
		private static readonly MeasurementFormatInfo<IMeasurement> MilesPerHour;
		
		private static readonly MeasurementFormatInfo<IMeasurement> YardsFeet;
		
		private static readonly MeasurementFormatInfo<IMeasurement> FeetInches;
		
		public static readonly MeasurementFormatInfo<IMeasurement> Metric;
		
		public static readonly MeasurementFormatInfo<IMeasurement> European;
		public static readonly MeasurementFormatInfo<IMeasurement> Us;
		public static readonly MeasurementFormatInfo<IMeasurement> Japanese;
		public static readonly MeasurementFormatInfo<IMeasurement> Korean;
		
		/// <summary>
		/// Static and settable, so one assignment changes the format for every caller in the
		/// process.
		/// </summary>
		public static MeasurementFormatInfo<IMeasurement> Current { get; set; }
	}
}

#pragma warning restore 1591
