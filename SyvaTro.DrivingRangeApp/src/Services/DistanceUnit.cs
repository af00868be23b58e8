/*
 * Units for showing distances; Feet is 0, so an unset value means feet.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public enum DistanceUnit
    {
        Feet,
        Meter,
        Yards
    }
}
