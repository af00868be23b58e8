/*
 * Runs an IMeasurement through the shared calculator's normalization. The measurement is sent as
 * JSON inside a MeasurementNormalizationInput along with the ball, club and conditions. The
 * returned JSON is read into a new Measurement, and the returned trajectory supplies its ball
 * positions.
 */
#region

using System;
using System.Linq;
using Newtonsoft.Json;
using SyvaTro.SharedCalculator;
using SyvaTro.SharedCalculator.Golf;

#endregion

namespace SyvaTro.Api.Measures.Golf.SharedCalculator
{
    public static class NormalizerExtensions
    {
        /// <summary>
        /// Built on first use and then reused for both serializing and deserializing. Null
        /// properties are left out of the outgoing JSON, and returned JSON may lack Measurement
        /// properties that would otherwise be required.
        /// </summary>
        private static Lazy<JsonSerializerSettings> _jsonSettings = new Lazy<JsonSerializerSettings>(() => new JsonSerializerSettings
        {
            ContractResolver = new MakeAllPropertiesOptionalContractResolver<Measurement>(),
            NullValueHandling = NullValueHandling.Ignore
        });

        public static IMeasurement NormalizeMeasurement(this IMeasurement measurement, BallType ballType, ClubType clubType, double altitude = 20, double humidity = .75, double temperature = 20, SurfaceType surfaceType = SurfaceType.Flat, SurfaceHardness surfaceHardness = SurfaceHardness.Normal, ClubConfiguration clubConfiguration = null, double landingHeight = 0)
        {
            var input = new MeasurementNormalizationInput
            {
                BallType = ballType,
                ClubType = clubType,
                Altitude = altitude,
                Humidity = humidity,
                Temperature = temperature,
                SurfaceType = surfaceType,
                SurfaceHardeness = surfaceHardness,
                LandingHeight = landingHeight,
                Measurement = JsonConvert.SerializeObject(measurement, _jsonSettings.Value)
            };
            // A passed configuration replaces the one the input holds. Without one, whatever
            // MeasurementNormalizationInput starts with is sent.
            if (clubConfiguration != null)
            {
                input.ClubConfiguration = clubConfiguration;
            }
            var output = Instance.NormalizeMeasurement(input);
            var normalizedMeasurement = JsonConvert.DeserializeObject<Measurement>(output.NormalizedMeasurement, _jsonSettings.Value);
            // Ball positions come from the returned trajectory, replacing any positions read from
            // the JSON.
            normalizedMeasurement.BallPositions = output.NormalizedTrajectory.ToBallPositions().ToArray();
            return normalizedMeasurement;
        }
        
    }
}
