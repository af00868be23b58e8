namespace SyvaTro.DrivingRangeApp.Constants
{
    /// <summary>
    /// State of a sign-in or register button while its request runs.
    /// </summary>
    public enum ProcessingStatus
    {
        Idle,
        Ready,
        Processing,
        OK,
        Error
    }
}
