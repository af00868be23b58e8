/*
 * Builds the golf display unit presets: each MeasurementFormatInfo maps a measurement kind (speed,
 * length, apex point, plus-minus, plus-minus width, offset, side) to a To<T>() conversion. Partial
 * unit sets are combined with + into the public regional presets. Every preset shares the one
 * Titles service for its labels, and Current holds a settable process-wide default.
 */
using System.Resources;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures.Golf
{
    /// <summary>
    /// Contains static and default SyvaTro units conversions for displaying SyvaTro measures in a human readable format.
    /// </summary>
    public static class Formatting
    {
        /// <summary>
        /// Static initializers run in textual order, so Titles must stay above every format info
        /// that receives it; otherwise those constructors would get null. Labels come from the
        /// Golf.Titles resources embedded in this assembly.
        /// </summary>
        public static readonly ITitleService Titles = new TitleService { Providers = { new ResourceManagerTitleProvider(new ResourceManager("SyvaTro.Api.Measures.Golf.Titles", typeof(Formatting).Assembly)) } };
        /// <summary>
        /// Speed-only partial set. It also converts plus-minus values to miles per hour, so it
        /// brings its own plus-minus entry into each combination.
        /// </summary>
        private static readonly MeasurementFormatInfo<IMeasurement> MilesPerHour = new MeasurementFormatInfo<IMeasurement>(Titles)
        {
            SpeedFormatter = s => s.To<MilesPerHour>(),
            PlusMinusFormatter = e => e.To<MilesPerHour>()
        };
        private static readonly MeasurementFormatInfo<IMeasurement> KilometersPerHour = new MeasurementFormatInfo<IMeasurement>(Titles)
        {
            SpeedFormatter = s => s.To<KilometersPerHour>(),
            PlusMinusFormatter = e => e.To<KilometersPerHour>()
        };
        /// <summary>
        /// Distance-only partial set: length, apex, plus-minus, plus-minus width and offset in
        /// yards, and side in feet. FeetInches below differs only in offset (feet) and side
        /// (inches).
        /// </summary>
        private static readonly MeasurementFormatInfo<IMeasurement> YardsFeet = new MeasurementFormatInfo<IMeasurement>(Titles)
        {
            LengthFormatter = e => e.To<Yards>(),
            ApexPointFormatter = e => e.To<Yards>(),
            PlusMinusFormatter = e => e.To<Yards>(),
            PlusMinusWidthFormatter = e => e.To<Yards>(),
            OffsetFormatter = e => e.To<Yards>(),
            SideFormatter = e => e.To<Feet>()
        };
        private static readonly MeasurementFormatInfo<IMeasurement> FeetInches = new MeasurementFormatInfo<IMeasurement>(Titles)
        {
            LengthFormatter = e => e.To<Yards>(),
            ApexPointFormatter = e => e.To<Yards>(),
            PlusMinusFormatter = e => e.To<Yards>(),
            PlusMinusWidthFormatter = e => e.To<Yards>(),
            OffsetFormatter = e => e.To<Feet>(),
            SideFormatter = e => e.To<Inches>()
        };

        /// <summary>
        /// This is the only preset here that sets all seven formatters, all in SI units, so any
        /// combination that includes it has an entry for every kind.
        /// </summary>
        public static readonly MeasurementFormatInfo<IMeasurement> Metric = new MeasurementFormatInfo<IMeasurement>(Titles)
        {
            SpeedFormatter = s => s.To<MetersPerSecond>(),
            PlusMinusFormatter = e => e.To<MetersPerSecond>(),
            LengthFormatter = e => e.To<Meters>(),
            ApexPointFormatter = e => e.To<Meters>(),
            PlusMinusWidthFormatter = e => e.To<Meters>(),
            OffsetFormatter = e => e.To<Meters>(),
            SideFormatter = e => e.To<Meters>()
        };
        /// <summary>
        /// The right operand supplies speed and plus-minus, overriding the metre-based plus-minus
        /// from the left when + lets the later value win.
        /// </summary>
        public static readonly MeasurementFormatInfo<IMeasurement> European = Metric + MilesPerHour;
        public static readonly MeasurementFormatInfo<IMeasurement> EuropeanKilometer = Metric + KilometersPerHour;
        /// <summary>
        /// Both operands set PlusMinusFormatter (yards on the left, miles per hour on the right),
        /// so the unit plus-minus shows in depends on how + resolves the overlap. Japanese and
        /// Korean overlap the same way.
        /// </summary>
        public static readonly MeasurementFormatInfo<IMeasurement> Us = FeetInches + MilesPerHour;
        public static readonly MeasurementFormatInfo<IMeasurement> Japanese = Metric + YardsFeet;
        public static readonly MeasurementFormatInfo<IMeasurement> Korean = YardsFeet + MilesPerHour;

        /// <summary>
        /// Built from the same operands as European but held in its own property, so reassigning
        /// Current leaves European untouched.
        /// </summary>
        public static MeasurementFormatInfo<IMeasurement> Current { get; set; } = Metric + MilesPerHour;
    }
}
