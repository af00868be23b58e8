/*
 * Passes a pro golf measurement to the shared calculator's normalization using the ball type, club
 * type and fixed environmental values from ProGolfNormalizationConditions. The result is wrapped
 * back into a ProMeasurement, and any failure is logged and returned as null.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Measures.Golf.SharedCalculator;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Graphics3D;
using SyvaTro.SharedCalculator.Golf;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class DataNormalizationService : IDataNormalizationService
    {
        private readonly ILogger _logger;

        public DataNormalizationService(ILogger<DataNormalizationService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Any exception from the calculator returns null instead of propagating, so callers must
        /// check for null.
        /// </summary>
        public ProMeasurement NormalizeProGolfMeasurement(ProMeasurement measurement, ProGolfNormalizationConditions conditions)
        {
            try
            {
                return new ProMeasurement(measurement.NormalizeMeasurement(conditions.BallType, conditions.ClubType, conditions.Altitude, conditions.Humidity, conditions.Temperature));
            }
            catch (System.Exception e)
            {
                // The log lists each condition as "Key: Value" from ToDictionary, for example
                // "Temperature: 20", next to the measurement id.
                _logger.LogError(e, $"Exception while normalizing measurement {measurement.Id}:\n- INPUTS: {string.Join(", ", conditions.ToDictionary().Select(c => $"{c.Key}: {c.Value}"))}");
                return null;
            }
        }
    }
}
