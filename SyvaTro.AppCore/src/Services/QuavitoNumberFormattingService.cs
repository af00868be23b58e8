/*
 * Turns measurements into display text and property metadata from two sources: the standard
 * formatters in IFormatting's Current table, keyed by format name, and the custom-number service.
 * ValueFromMeasurement prefers a standard formatter. GetMeasurementPropertyFormatInfo prefers the
 * custom service whenever it knows the name. Registered custom numbers go straight to the custom
 * service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.AppCore.Models.CustomNumbers;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.AppCore.Services
{
    public class QuavitoNumberFormattingService<T> : IQuavitoNumberFormattingService<T>
    {
        private readonly IQuavitoCustomNumberService<T> _customNumberService;
        private readonly IFormatting<T> _formatting;

        public QuavitoNumberFormattingService(IQuavitoCustomNumberService<T> customNumberService, IFormatting<T> formatting)
        {
            _customNumberService = customNumberService;
            _formatting = formatting;
        }
        
        public string ValueFromMeasurement(T measurement, string formatInfo)
        {
            var formattableData = FormattableValueFromMeasurement(measurement, formatInfo);
            // A formatter that yields null prints as "-". A null measurement is reported as not
            // formattable and falls through to the custom check.
            if (formattableData.IsFormattable)
                return formattableData.FormattableValue?.ToString(null, CultureInfo.CurrentCulture) ?? "-";

            // A name that neither the formatter table nor the custom service knows throws
            // NotSupportedException.
            if (!_customNumberService.IsCustomNumber(formatInfo))
            {
                throw new NotSupportedException($"Cannot get the value from measurement. The {formatInfo} is neither standard (formattable) nor custom. Measurement: {measurement}");
            }

            return _customNumberService.GetCustomValueFromMeasurement(measurement, formatInfo);
        }

        public QuavitoFormattableValueData FormattableValueFromMeasurement(T measurement, string formatInfo)
        {
            if (measurement == null)
                return new QuavitoFormattableValueData(false, null);
            if (_formatting.Current.TryGetValue(formatInfo, out var formatter))
                return new QuavitoFormattableValueData(true, formatter?[measurement]);

            return new QuavitoFormattableValueData(false, null);
        }

        public IQuavitoMeasurementPropertyFormatInfo GetMeasurementPropertyFormatInfo(string formatInfo)
        {
            try
            {
                // A custom name wins. Without a formatter its unit is empty; with one, the
                // formatter's ShortUnit is passed.
                var hasFormatter = _formatting.Current.TryGetValue(formatInfo, out var formatter);
                var isCustomNumber = _customNumberService.IsCustomNumber(formatInfo);

                if (isCustomNumber && !hasFormatter)
                    return _customNumberService.GetPropertyInfo(formatInfo, string.Empty);

                if (isCustomNumber && formatter != null)
                    return _customNumberService.GetPropertyInfo(formatInfo, formatter.ShortUnit);

                // Reached only for names that are not custom. The exception is caught below, so
                // the caller sees null.
                if (formatter == null)
                    throw new NotSupportedException("Something went terribly wrong. " + formatInfo + " is neither custom, not declared in Current");

                return new QuavitoMeasurementPropertyFormatInfo(
                    formatter.PropertyName,
                    formatter.ShortUnit,
                    formatter.Title,
                    formatter.TranslatedTitle(CultureInfo.CurrentCulture, false, false),
                    formatter.TranslatedTitle(CultureInfo.CurrentCulture, true, false)
                );
            }
            catch (Exception)
            {
                // Any failure in either lookup, including the exception thrown above, gives null.
                return null;
            }
        }

        public void RegisterCustomNumbers(Dictionary<string, QuavitoCustomNumberViewModel<T>> customNumbers)
        {
            _customNumberService.AddCustomParameter(customNumbers);
        }
    }
}
