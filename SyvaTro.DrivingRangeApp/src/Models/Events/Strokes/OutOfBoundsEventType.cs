namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    /// <summary>
    /// The two safety-border alerts the site sends.
    /// </summary>
    public enum OutOfBoundsEventType
    {
        PleaseBeCareful,
        StaffHasBeenNotified
    }
}
