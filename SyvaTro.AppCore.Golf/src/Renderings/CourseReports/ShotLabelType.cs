namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    /// <summary>
    /// What a shot label shows; ScoreInfoRendering builds a different panel for each.
    /// </summary>
    public enum ShotLabelType
    {
        ShotIndicator,
        FinishIndicator,
        Alert
    }
}
