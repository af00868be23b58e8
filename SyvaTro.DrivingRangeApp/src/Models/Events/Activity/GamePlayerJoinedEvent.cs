/*
 * Event class that derives from TacPubSubEvent and takes GamePlayer as its type argument.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class GamePlayerJoinedEvent : TacPubSubEvent<GamePlayer> { }
}
