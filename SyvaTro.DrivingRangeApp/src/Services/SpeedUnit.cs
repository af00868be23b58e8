/*
 * Selects a speed unit; ms is 0, so an unset value falls back to it.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public enum SpeedUnit
    {
        ms,
        mph,
        kmph
    }
}
