/*
 * Names the three platforms; IOS is 0 and the default.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public enum Platform
    {
        IOS,
        Android,
        UWP
    }
}
