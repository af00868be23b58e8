/*
 * Event class that derives from TacPubSubEvent and takes a List of API Club models as its type
 * argument.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Clubs
{
    public class UsedClubsForActivitiesUpdatedEvent : TacPubSubEvent<List<Club>> { }
}
