using System.Collections.Generic;
using SyvaTro.AppCore.Models.CustomNumbers;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Keeps the custom numbers, values computed from a measurement by the app itself.
    /// </summary>
    public interface IQuavitoCustomNumberService<T>
    {
        void AddCustomParameter(Dictionary<string, QuavitoCustomNumberViewModel<T>> customNumbers);

        bool IsCustomNumber(string formatInfo);

        IQuavitoMeasurementPropertyFormatInfo GetPropertyInfo(string formatInfo, string shortUnit);

        string GetCustomValueFromMeasurement(T measurement, string formatInfo);
    }
}
