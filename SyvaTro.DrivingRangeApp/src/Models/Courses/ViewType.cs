namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    /// <summary>
    /// The course views a rendering can be set up from.
    /// </summary>
    public enum ViewType
    {
        Splash,
        Top,
        DownTheLine,
        DynamicBaysHitArea,
        GamesHitIt
    }
}
