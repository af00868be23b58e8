/*
 * Event class that derives from TacPubSubEvent and takes a bool as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.PracticeReports
{
    public class ShotGroupPanningEnded : TacPubSubEvent<bool>
    {
    }
}
