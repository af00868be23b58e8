/*
 * Returns a ProMeasurement adjusted to the given ProGolfNormalizationConditions.
 */
using SyvaTro.Api.Range.Abstractions.Data;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IDataNormalizationService
    {
        ProMeasurement NormalizeProGolfMeasurement(ProMeasurement measurement, ProGolfNormalizationConditions conditions);
    }
}
