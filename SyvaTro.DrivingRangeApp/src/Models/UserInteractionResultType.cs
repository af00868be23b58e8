namespace SyvaTro.DrivingRangeApp.Models
{
    /// <summary>
    /// The button that closed a dialog. The first (OK) button is 0 under each of its names.
    /// </summary>
    public enum UserInteractionResultType
    {
        Ok = 0,
        Yes = Ok,
        Confirm = Ok,
        Confirmed = Ok,
        Cancel,
        Dismiss
    }
}
