/*
 * Event class that derives from TacPubSubEvent and takes TimeLeftEventArgs from the Helpers
 * namespace as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Helpers;

namespace SyvaTro.DrivingRangeApp.Models.Events.Memberships
{
    public class MembershipsExpiresInOneHourEvent : TacPubSubEvent<TimeLeftEventArgs> { }
}
