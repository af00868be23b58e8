namespace SyvaTro.DrivingRangeApp.Constants
{
    /// <summary>
    /// Outcome of a browser sign-in or registration.
    /// </summary>
    public enum SignInResult
    {
        Ok,
        UserCancelled,
        Failed
    }
}
