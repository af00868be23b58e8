namespace SyvaTro.DrivingRangeApp.Skia.Charts
{
    /// <summary>
    /// Where a group of shots landed around the target; the name also picks the label resource.
    /// </summary>
    public enum ShotDistributionChartDataGroup
    {
        Center,
        Left,
        Right,
        Long,
        Short
    }
}
