/*
 * Event class that derives from TacPubSubEvent and takes ClubItem as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Models.Events.Clubs
{
    public class SelectedClubForActivitiesChangedEvent : TacPubSubEvent<ClubItem> { }
}
