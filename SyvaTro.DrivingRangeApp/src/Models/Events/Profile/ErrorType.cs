namespace SyvaTro.DrivingRangeApp.Models.Events.Profile
{
    /// <summary>
    /// Why a sign-in web view failed.
    /// </summary>
    public enum ErrorType
    {
        ConnectionError,
        Timeout,
        HttpError
    }
}
