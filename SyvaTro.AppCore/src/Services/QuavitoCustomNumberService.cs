/*
 * Holds a table of custom number definitions keyed by format string. Callers load the table, check
 * a key with IsCustomNumber, then fetch that key's format info or compute its text value from a
 * measurement with the stored function.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaTro.AppCore.Models.CustomNumbers;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.AppCore.Services
{
    public sealed class QuavitoCustomNumberService<T> : IQuavitoCustomNumberService<T>
    {
        private readonly IDictionary<string, QuavitoCustomNumberViewModel<T>> _customNumbers;

        public QuavitoCustomNumberService()
        {
            _customNumbers = new Dictionary<string, QuavitoCustomNumberViewModel<T>>();
        }

        public void AddCustomParameter(Dictionary<string, QuavitoCustomNumberViewModel<T>> customNumbers)
        {
            // Each call replaces the whole table. The source is itself a dictionary, so its keys
            // cannot clash on Add.
            if (_customNumbers.Any())
            {
                _customNumbers.Clear();
            }

            foreach (var custom in customNumbers)
            {
                _customNumbers.Add(custom);
            }
        }

        public bool IsCustomNumber(string formatInfo)
        {
            return _customNumbers.ContainsKey(formatInfo);
        }

        public IQuavitoMeasurementPropertyFormatInfo GetPropertyInfo(string formatInfo, string shortUnit)
        {
            // An unknown key throws KeyNotFoundException, so check IsCustomNumber first. ShortUnit
            // is set on the stored format info before it is returned.
            var propertyFormatInfo = _customNumbers[formatInfo].PropertyFormatInfo;
            propertyFormatInfo.ShortUnit = shortUnit;
            return propertyFormatInfo;
        }

        public string GetCustomValueFromMeasurement(T measurement, string formatInfo)
        {
            // This indexer also throws for unknown keys. The result is whatever the stored
            // function returns for this measurement.
            var func = _customNumbers[formatInfo].NumberValueComputingFunc;
            return func.Invoke(measurement);
        }
    }
}
