using SyvaTro.DrivingRangeApp.Models;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// used to handle shown data with unit systems
    /// </summary>
    public interface IUnitSystemInfoService
    {
        /// <summary>
        /// Metric unit system with a speed parameter
        /// </summary>
        UnitSystemInfo Metric { get; }

        /// <summary>
        /// European unit system with a speed parameter eg. using mm instead of cm
        /// </summary>
        UnitSystemInfo European { get; }

        /// <summary>
        /// Variant of European that uses kilometers for its speed parameter.
        /// </summary>
        UnitSystemInfo EuropeanKilometer { get; }

        /// <summary>
        /// Us unit system with a speed parameter eg. feet in stead of meters
        /// </summary>
        UnitSystemInfo Us { get; }

        /// <summary>
        /// Japanese unit system used as speedparameter.
        /// </summary>
        UnitSystemInfo Japanese { get; }

        /// <summary>
        /// Korean unit system used as speedparameter.
        /// </summary>
        UnitSystemInfo Korean { get; }

        /// <summary>
        /// current selected unit system
        /// </summary>
        UnitSystemInfo Current { get; set; }

        /// <summary>
        /// Unit systems the user can choose; Current should be one of these.
        /// </summary>
        UnitSystemInfo[] Supported { get; }

        /// <summary>
        /// The distance unit of the Current unit system.
        /// </summary>
        DistanceUnit CurrentDistanceUnit { get; }

        /// <summary>
        /// convert a value with a current unit to meters
        /// </summary>
        double ConvertCurrentUnitToMeter(double value);

        /// <summary>
        /// convert value in meters to current unit
        /// </summary>
        double ConvertMetersToCurrentUnit(double value);
    }
}
