namespace SyvaTro.DrivingRangeApp.Constants
{
    /// <summary>
    /// The mark an input field shows after validation.
    /// </summary>
    public enum InputValidationType
    {
        None,
        Confirmed,
        Warning
    }
}
