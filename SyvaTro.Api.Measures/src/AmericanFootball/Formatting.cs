/*
 * Holds the American football formatting defaults. Titles is a title service that reads titles
 * from the AmericanFootball.Titles resource manager. Us builds on it and shows speeds in miles per
 * hour, lengths in yards, and apex point and side values in feet. Current starts out as Us.
 */
using SyvaTro.Api.Measures.Units;
using Angle = SyvaTro.Api.Measures.Units.Angle;
using Force = SyvaTro.Api.Measures.Units.Force;
using Length = SyvaTro.Api.Measures.Units.Length;
using RotationalSpeed = SyvaTro.Api.Measures.Units.RotationalSpeed;
using Speed = SyvaTro.Api.Measures.Units.Speed;
using Time = SyvaTro.Api.Measures.Units.Time;
using Unitless = SyvaTro.Api.Measures.Units.Unitless;

namespace SyvaTro.Api.Measures.AmericanFootball
{
    public static class Formatting
    {
        public static readonly ITitleService Titles = new TitleService { Providers = { new ResourceManagerTitleProvider(AmericanFootball.Titles.ResourceManager) } };
        public static readonly MeasurementFormatInfo<Measurement> Us = new MeasurementFormatInfo<Measurement>(Titles)
        {
            SpeedFormatter = s => s.To<MilesPerHour>(),
            LengthFormatter = e => e.To<Yards>(),
            ApexPointFormatter = e => e.To<Feet>(),
            SideFormatter = e => e.To<Feet>()
        };
        /// <summary>
        /// This is static and settable, so assigning it changes the format for every caller in the
        /// process.
        /// </summary>
        public static MeasurementFormatInfo<Measurement> Current { get; set; } = Us;
    }
}
