namespace SyvaTro.DrivingRangeApp.Models
{
    /// <summary>
    /// The kind of session the app runs; the parameter, property and value services support the
    /// range session.
    /// </summary>
    public enum SessionType
    {
        Range
    }
}
