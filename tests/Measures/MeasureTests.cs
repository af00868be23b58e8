/*
 * Checks the unit-typed Measure and Vector3D arithmetic, and the formatting tables built on it.
 * Conversions go through SI, and measures in different units add once converted to one. The
 * formatting part stores SI values in RangeMeasurement and KickMeasurement. It then checks the
 * text each table produces, with its unit, one decimal and side letters, plus the translated
 * titles.
 */
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using Xunit;
using KickFormatting = SyvaTro.Api.Measures.AmericanFootball.Formatting;
using KickMeasurement = SyvaTro.Api.Measures.AmericanFootball.Measurement;
using RangeFormatting = SyvaTro.Api.Measures.Golf.Range.Formatting;
using RangeMeasurement = SyvaTro.Api.Measures.Golf.Range.Measurement;

namespace SyvaTro.Tests.Measures
{
    public class MeasureTests
    {
        [Fact]
        public void To_ConvertsThroughSi_SoMeasuresOfOtherUnitsCombine()
        {
            // 10 ft × 0.3048 = 3.048 m. For temperature, 100 °C × 9/5 + 32 = 212 °F.
            Assert.Equal(3.048, ((Measure<Length, Feet>)10).To<Meters>().Value, 9);
            Assert.Equal(212, ((Measure<Temperature, Celsius>)100).To<Fahrenheit>().Value, 9);

            // 10 m / 0.9144 ≈ 10.936 yd, so the total is 110.936 yd.
            var total = (Measure<Length, Yards>)100 + ((Measure<Length, Meters>)10).To<Yards>();
            // The sum (3, 4, 12) has length √(9 + 16 + 144) = 13.
            var offset = new Vector3D<Length, Meters>(3, 4, 0) + new Vector3D<Length, Meters>(0, 0, 12);

            Assert.Equal(110.936, total.Value, 3);
            Assert.Equal(13, offset.Length().Value, 9);
        }

        /// <summary>
        /// The unit systems the app offers: each table adds a speed table to a length table, and
        /// formats with the unit names and titles from the resources.
        /// </summary>
        [Fact]
        public void UnitSystemTables_FormatEachValueInItsUnit()
        {
            // All values are in SI: 44.704 m/s is 100 mph and 160.9 km/h, and -3.048 m is 120 in.
            var shot = new RangeMeasurement { Carry = 100, BallSpeed = 44.704, CarrySide = -3.048, CarryActual = 90 };
            var inv = CultureInfo.InvariantCulture;

            // 100 m / 0.9144 ≈ 109.36, shown to one decimal as 109.4.
            Assert.Equal("109.4 yds", RangeFormatting.Us["Carry"][shot].ToString("U", inv));
            Assert.Equal("100.0 mph", RangeFormatting.Us["BallSpeed"][shot].ToString("U", inv));
            Assert.Equal("160.9 km/h", RangeFormatting.EuropeanKilometer["BallSpeed"][shot].ToString("U", inv));
            Assert.Equal(("100.0 m", "44.7 m/s"), (RangeFormatting.Metric["Carry"][shot].ToString("U", inv), RangeFormatting.Metric["BallSpeed"][shot].ToString("U", inv)));
            // A negative side shows as L and a positive one as R. The Korean table prints 9.144 m
            // as 30.0R ft.
            Assert.Equal("120.0L in", RangeFormatting.Us["CarrySide"][shot].ToString("U", inv));
            Assert.Equal("30.0R ft", RangeFormatting.Korean["CarrySide"][new RangeMeasurement { CarrySide = 9.144 }].ToString("U", inv));
            // "V" spells the unit out, while "U" uses the short symbol.
            Assert.Equal("109.4 yards", RangeFormatting.Us["Carry"][shot].ToString("V", new CultureInfo("en-US")));
            Assert.Equal("Ball Speed", RangeFormatting.Us["BallSpeed"].TranslatedTitle(new CultureInfo("en-US")));
            Assert.Equal("Target", RangeFormatting.Us["TargetDistance"].TranslatedTitle(new CultureInfo("en-US"), isShortTitle: true));

            var kick = new KickMeasurement { AttemptDistance = 45.72, BallSpeed = 26.8224, MaxHeight = 15.24 };
            // 45.72 m is 50 yd, 26.8224 m/s is 60 mph, and 15.24 m is 50 ft.
            Assert.Equal(("50.0 yds", "60.0 mph", "50.0 ft"), (KickFormatting.Current["AttemptDistance"][kick].ToString("U", inv), KickFormatting.Us["BallSpeed"][kick].ToString("U", inv), KickFormatting.Us["MaxHeight"][kick].ToString("U", inv)));
            Assert.Equal("Carry", KickFormatting.Us["AttemptDistance"].TranslatedTitle(new CultureInfo("en-US")));
        }
    }
}
