namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    /// <summary>
    /// The parameter a report screen opened from the activity list is prepared with.
    /// </summary>
    public interface IActivityNavigation
    {
    }
}
