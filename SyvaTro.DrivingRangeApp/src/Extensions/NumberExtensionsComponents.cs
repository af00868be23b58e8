namespace SyvaTro.DrivingRangeApp.Extensions
{
    /// <summary>
    /// Which decimal digit NumberExtensions.ToString extracts.
    /// </summary>
    public enum NumberExtensionsComponents
    {
        None,
        Ones,
        Tens,
        Hundreds
    }
}
