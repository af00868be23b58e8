/*
 * Builds the range display presets. Small private format infos each set either only the speed
 * formatters or only the length formatters, and the public presets join a length part with a speed
 * part through the + operator of MeasurementFormatInfo. All presets share one title service, so
 * column titles resolve the same way whatever units are chosen. Current starts with the same
 * combination as European.
 */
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
		/// <summary>
		/// Range titles are looked up through the range resource manager, with the general golf
		/// title service added as a second provider.
		/// </summary>
		public static readonly ITitleService Titles = new TitleService { Providers = { new ResourceManagerTitleProvider(Range.Titles.ResourceManager), Golf.Formatting.Titles } };
		
		/// <summary>
		/// This is the speed part: it sets speed and plus-minus and leaves every length formatter
		/// unset.
		/// </summary>
		private static readonly MeasurementFormatInfo<IMeasurement> MilesPerHour = new MeasurementFormatInfo<IMeasurement>(Titles)
		{
			SpeedFormatter = s => s.To<Units.MilesPerHour>(),
			PlusMinusFormatter = e => e.To<Units.MilesPerHour>()
		};
		
		private static readonly MeasurementFormatInfo<IMeasurement> KilometersPerHour = new MeasurementFormatInfo<IMeasurement>(Titles)
		{
			SpeedFormatter = s => s.To<Units.KilometersPerHour>(),
			PlusMinusFormatter = e => e.To<Units.KilometersPerHour>()
		};
		
		private static readonly MeasurementFormatInfo<IMeasurement> YardsFeet = new MeasurementFormatInfo<IMeasurement>(Titles)
		{
			LengthFormatter = e => e.To<Units.Yards>(),
			ApexPointFormatter = e => e.To<Units.Yards>(),
			PlusMinusFormatter = e => e.To<Units.Yards>(),
			PlusMinusWidthFormatter = e => e.To<Units.Yards>(),
			OffsetFormatter = e => e.To<Units.Yards>(),
			SideFormatter = e => e.To<Units.Feet>()
		};
		
		/// <summary>
		/// Lengths stay in yards here; only offset drops to feet and side to inches, one step finer
		/// than YardsFeet.
		/// </summary>
		private static readonly MeasurementFormatInfo<IMeasurement> FeetInches = new MeasurementFormatInfo<IMeasurement>(Titles)
		{
			LengthFormatter = e => e.To<Units.Yards>(),
			ApexPointFormatter = e => e.To<Units.Yards>(),
			PlusMinusFormatter = e => e.To<Units.Yards>(),
			PlusMinusWidthFormatter = e => e.To<Units.Yards>(),
			OffsetFormatter = e => e.To<Units.Feet>(),
			SideFormatter = e => e.To<Units.Inches>()
		};
		
		public static readonly MeasurementFormatInfo<IMeasurement> Metric = new MeasurementFormatInfo<IMeasurement>(Titles)
		{
			SpeedFormatter = s => s.To<Units.MetersPerSecond>(),
			PlusMinusFormatter = e => e.To<Units.MetersPerSecond>(),
			LengthFormatter = e => e.To<Units.Meters>(),
			ApexPointFormatter = e => e.To<Units.Meters>(),
			PlusMinusWidthFormatter = e => e.To<Units.Meters>(),
			OffsetFormatter = e => e.To<Units.Meters>(),
			SideFormatter = e => e.To<Units.Meters>()
		};
		
		/// <summary>
		/// Metric and MilesPerHour both set PlusMinusFormatter, so the unit of plus-minus values
		/// depends on how + resolves the overlap.
		/// </summary>
		public static readonly MeasurementFormatInfo<IMeasurement> European = Metric + MilesPerHour;
		public static readonly MeasurementFormatInfo<IMeasurement> Us = FeetInches + MilesPerHour;
		public static readonly MeasurementFormatInfo<IMeasurement> Japanese = Metric + YardsFeet;
		/// <summary>
		/// There is no metric part here: speed is in miles per hour, lengths in yards and side in
		/// feet.
		/// </summary>
		public static readonly MeasurementFormatInfo<IMeasurement> Korean = YardsFeet + MilesPerHour;
		public static readonly MeasurementFormatInfo<IMeasurement> EuropeanKilometer = Metric + KilometersPerHour;
		
		/// <summary>
		/// Shared mutable default; setting it changes output for all range readings.
		/// </summary>
		public static MeasurementFormatInfo<IMeasurement> Current { get; set; } = Metric + MilesPerHour;
	}
}

#pragma warning restore 1591
