/*
 * Carries the ball and club type used to normalize a measurement and pairs them with fixed
 * temperature, altitude and humidity values. ToDictionary flattens all five into strings for error
 * logs.
 */
using System.Collections.Generic;
using System.Globalization;
using SyvaTro.SharedCalculator.Golf;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ProGolfNormalizationConditions
    {
        /// <summary>
        /// The properties below only return these constants, so every instance reports temperature
        /// 20, altitude 0 and humidity 0.
        /// </summary>
        private const double DefaultTemperature = 20;
        private const double DefaultAltitude = 0;
        private const double DefaultHumidity = 0;

        public ProGolfNormalizationConditions(BallType ballType, ClubType clubType)
        {
            BallType = ballType;
            ClubType = clubType;
        }

        public BallType BallType { get; }
        public ClubType ClubType { get; }

        public double Temperature => DefaultTemperature;
        public double Altitude => DefaultAltitude;
        public double Humidity => DefaultHumidity;

        /// <summary>
        /// Numbers are formatted with the invariant culture, so 20.5 always prints as "20.5" and
        /// never as "20,5", whatever the device locale.
        /// </summary>
        public IDictionary<string, string> ToDictionary()
        {
            return new Dictionary<string, string>
            {
                { "BallType", BallType.ToString() },
                { "ClubType", ClubType.ToString() },
                { "Altitude", Altitude.ToString(CultureInfo.InvariantCulture) },
                { "Humidity", Humidity.ToString(CultureInfo.InvariantCulture) },
                { "Temperature", Temperature.ToString(CultureInfo.InvariantCulture) }
            };
        }
    }
}
