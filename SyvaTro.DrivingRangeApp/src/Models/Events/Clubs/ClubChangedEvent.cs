/*
 * Event class that derives from TacPubSubEvent and takes the API Club model as its type argument.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Models.Events.Clubs
{
    public class ClubChangedEvent : TacPubSubEvent<Club> { }
}
