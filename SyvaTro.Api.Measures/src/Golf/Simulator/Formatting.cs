/*
 * Collects simulator format presets, each a MeasurementFormatInfo over IMeasurement, next to a
 * title service; the public regional presets and Current are what callers use, while three
 * unit-based presets are private.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
#pragma warning disable 1591

namespace SyvaTro.Api.Measures.Golf.Simulator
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
		/// Being static, an assignment here switches the format seen by all simulator code in the
		/// process.
		/// </summary>
		public static MeasurementFormatInfo<IMeasurement> Current { get; set; }
	}
}

#pragma warning restore 1591
