namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// The server stages the debug environment picker offers.
    /// </summary>
    public enum StageType
    {
        Production,
        Staging,
        Test,
        Development,
        GraphQl,
        LocalSite
    }
}
