/*
 * Declares how a measurement property, picked by a format-info string, is turned into display
 * text, into formattable data, or into its name, unit and title details.
 */
using System.Collections.Generic;
using SyvaTro.AppCore.Models.CustomNumbers;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Formats measurement properties, standard or custom, for display.
    /// </summary>
    public interface IQuavitoNumberFormattingService<T>
    {
        string ValueFromMeasurement(T measurement, string formatInfo);

        QuavitoFormattableValueData FormattableValueFromMeasurement(T measurement, string formatInfo);

        IQuavitoMeasurementPropertyFormatInfo GetMeasurementPropertyFormatInfo(string formatInfo);

        /// <summary>
        /// Takes custom numbers in the same dictionary shape that
        /// IQuavitoCustomNumberService.AddCustomParameter accepts.
        /// </summary>
        void RegisterCustomNumbers(Dictionary<string, QuavitoCustomNumberViewModel<T>> customNumbers);
    }
}
