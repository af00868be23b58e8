/*
 * Bay-level start and end events share a base holding the activity and the affected bay; the ended
 * event adds a reason string.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity.Events
{
    public class BayActivityEndedEventArgs : BayActivityEventArgs
    {
        public string Reason { get; set; }
    }

    public abstract class BayActivityEventArgs : ActivityBaseEventArgs
    {

        public ActivityEventActivity Activity { get; set; }
        public ActivityBay Bay { get; set; }
    }

    public class BayActivityStartedEventArgs : BayActivityEventArgs
    {
    }
}
