/*
 * Fixed or Dynamic demo range choice passed to IDemoService.SelectDemoRange; Fixed is 0 and the
 * default.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public enum DemoRangeType
    {
        Fixed,
        Dynamic
    }
}
