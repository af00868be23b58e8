/*
 * Event class that derives from TacPubSubEvent and takes GamePlayer as its type argument.
 */
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class GamePlayerBayChangedEvent : TacPubSubEvent<GamePlayer> { }

}
