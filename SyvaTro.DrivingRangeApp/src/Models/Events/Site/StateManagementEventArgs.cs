namespace SyvaTro.DrivingRangeApp.Models.Events.Site
{
    /// <summary>
    /// One state change sent through the StateManagementEvent: what happened and the object it
    /// concerns (a stroke, a score update, …).
    /// </summary>
    public class StateManagementEventArgs
    {
        public StateManagementEventType Type { get; set; }

        public object Data { get; set; }
    }
}
