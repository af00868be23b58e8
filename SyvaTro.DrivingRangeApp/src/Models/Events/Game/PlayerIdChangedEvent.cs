/*
 * Declares a player id change event whose arguments carry the Old and New id strings plus the
 * inherited GameId.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class PlayerIdChangedEvent : TacPubSubEvent<PlayerIdChangedEventArgs>
    {
    }

    public class PlayerIdChangedEventArgs : GameEventArgs
    {
        public string Old { get; set; }
        public string New { get; set; }
    }
}
