/*
 * Declares a player name change event. Its message type holds a player id and a name, and its
 * event arguments add those same two fields to GameEventArgs.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game.Activity
{
    public class PlayerNameChangedEvent : TacPubSubEvent<PlayerNameChangedEventArgs>
    {
    }

    public class PlayerNameChangedMessage
    {
        public string PlayerId { get; set; }
        public string Name { get; set; }
    }

    public class PlayerNameChangedEventArgs : GameEventArgs
    {
        public string PlayerId { get; set; }
        public string Name { get; set; }
    }


}
