namespace SyvaTro.DrivingRangeApp.Skia.Charts
{
    /// <summary>
    /// Front shows the percentages, Back the shot counts.
    /// </summary>
    public enum ChartSide
    {
        Front,
        Back
    }
}
