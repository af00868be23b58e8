/*
 * Checks QuavitoNumberFormattingService for a Shot model. Values and property format info come
 * from the standard MeasurementFormatInfo first and then from registered custom numbers; a name
 * found in neither makes ValueFromMeasurement throw and GetMeasurementPropertyFormatInfo return
 * null. Titles returns the property name as its title and prefixes translated titles with
 * "Translated", so the assertions can tell which path produced a title.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using SyvaTro.AppCore.Models.CustomNumbers;
using SyvaTro.AppCore.Services;
using SyvaTro.AppCore.Services.Interfaces;
using Xunit;

namespace SyvaTro.Tests.AppCore
{
    public class NumberFormattingTests
    {
        public class Shot
        {
            public Measure<Length, Meters>? Carry { get; set; }
        }

        private class Titles : ITitleProvider
        {
            public string this[string propertyName] => propertyName;

            public string TranslatedTitle(string propertyName, CultureInfo cultureInfo) => "Translated " + propertyName;
        }

        private class Formats : IFormatting<Shot>
        {
            public MeasurementFormatInfo<Shot> Current { get; } = new MeasurementFormatInfo<Shot>(new Titles());
        }

        private static QuavitoNumberFormattingService<Shot> NewService()
        {
            // The one custom number, Smash, formats a null shot as "-" and any other as "1.45".
            var service = new QuavitoNumberFormattingService<Shot>(new QuavitoCustomNumberService<Shot>(), new Formats());
            service.RegisterCustomNumbers(new Dictionary<string, QuavitoCustomNumberViewModel<Shot>>
            {
                ["Smash"] = new QuavitoCustomNumberViewModel<Shot>(
                    new QuavitoMeasurementPropertyFormatInfo("Smash", "x", "Smash", "Smash factor", "Smash-factor"),
                    shot => shot == null ? "-" : "1.45")
            });
            return service;
        }

        [Fact]
        public void ValuesComeFromStandardFormatsThenCustomNumbers()
        {
            // Invariant culture makes the decimal separator a dot, so the expected strings hold on
            // any machine; the setting stays on this thread afterwards.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var service = NewService();
            var shot = new Shot { Carry = new Measure<Length, Meters>(150.26) };

            // 150.26 m of carry is shown with one decimal as "150.3".
            Assert.Equal("150.3", service.ValueFromMeasurement(shot, "Carry"));
            Assert.Equal("1.45", service.ValueFromMeasurement(shot, "Smash"));
            // A custom number receives the null shot and formats it itself.
            Assert.Equal("-", service.ValueFromMeasurement(null, "Smash"));
            // A standard property with a null shot throws instead of giving a placeholder.
            Assert.Throws<NotSupportedException>(() => service.ValueFromMeasurement(null, "Carry"));
            // Spin is neither a Shot property nor a custom number.
            Assert.Throws<NotSupportedException>(() => service.ValueFromMeasurement(shot, "Spin"));
        }

        [Fact]
        public void PropertyFormatInfoTakesUnitFromStandardFormats()
        {
            var service = NewService();

            var carry = service.GetMeasurementPropertyFormatInfo("Carry");
            var smash = service.GetMeasurementPropertyFormatInfo("Smash");

            // The short unit "m" comes from the Meters unit of Carry and the title from
            // Titles.TranslatedTitle.
            Assert.Equal(("Carry", "m", "Translated Carry"), (carry.PropertyName, carry.ShortUnit, carry.TranslatedTitle(CultureInfo.InvariantCulture)));
            // The custom number's short unit comes out empty although "x" was passed, and the
            // title asked for with true is "Smash-factor".
            Assert.Equal(("Smash", string.Empty, "Smash-factor"), (smash.PropertyName, smash.ShortUnit, smash.TranslatedTitle(CultureInfo.InvariantCulture, true)));
            // An unknown name gives null here, where ValueFromMeasurement throws.
            Assert.Null(service.GetMeasurementPropertyFormatInfo("Spin"));
        }
    }
}
