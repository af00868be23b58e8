/*
 * Picks the measurement format for a unit string: "m" selects European formatting, while "yds" and
 * any other value, including null, fall back to US formatting.
 */
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf;

namespace SyvaTro.DrivingRangeApp.Mappers
{
    public static class UnitSystemInfoServiceMapper
    {
        public static MeasurementFormatInfo<IMeasurement> GetUnitSystemFrom(string unit)
        {
            switch (unit)
            {
                case "yds":
                    return Formatting.Us;
                case "m":
                    return Formatting.European;
                default:
                    return Formatting.Us;
            }
        }
    }
}
