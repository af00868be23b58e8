/*
 * Event class that derives from TacPubSubEvent and takes a bool as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Models.Events.PracticeReports
{
    public class ToggleShotGroupSize : TacPubSubEvent<bool>
    {
    }
}
