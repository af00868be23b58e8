/*
 * Resolves a measurement property format info object from a format info string.
 */
using SyvaTro.Api.Measures;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IPropertyInfoService
    {
        IMeasurementPropertyFormatInfo GetMeasurementPropertyFormatInfo(string formatInfo);
    }
}
