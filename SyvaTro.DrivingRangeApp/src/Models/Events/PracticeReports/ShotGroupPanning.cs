/*
 * Event class that derives from TacPubSubEvent and takes a float as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.PracticeReports
{
    public class ShotGroupPanning : TacPubSubEvent<float>
    {
    }
}
