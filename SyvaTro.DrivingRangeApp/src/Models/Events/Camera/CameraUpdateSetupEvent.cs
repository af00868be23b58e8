/*
 * Event class that derives from TacPubSubEvent and takes CourseRenderingSetup as its type
 * argument.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Courses;

namespace SyvaTro.DrivingRangeApp.Models.Events.Camera
{
    public class CameraUpdateSetupEvent : TacPubSubEvent<CourseRenderingSetup> { }
}
