/*
 * Declares a player list update event whose arguments hold separate Added and Removed lists of
 * GamePlayer. Either list stays null unless the publisher assigns it.
 */
using System.Collections.Generic;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class PlayerListUpdatedEvent : TacPubSubEvent<PlayerListUpdatedEventArgs>
    {
    }

    public class PlayerListUpdatedEventArgs : GameEventArgs
    {
        public List<GamePlayer> Added { get; set; }
        public List<GamePlayer> Removed { get; set; }
    }
}
