/*
 * Event class that derives from TacPubSubEvent and takes a string as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Course
{
    public class CourseBackgroundImageChangedEvent : TacPubSubEvent<string> { }
}
