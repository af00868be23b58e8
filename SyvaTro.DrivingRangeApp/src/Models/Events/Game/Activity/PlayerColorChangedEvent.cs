/*
 * Declares a player colour change event. The message type packs the colour as one ARGB int, the
 * form used by Color.ToArgb and Color.FromArgb, while the event arguments hold a
 * System.Drawing.Color.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game.Activity
{
    public class PlayerColorChangedEvent : TacPubSubEvent<PlayerColorChangedEventArgs>
    {
    }

    public class PlayerColorChangedMessage
    {
        public string PlayerId { get; set; }
        public int ColorArgb { get; set; }
    }

    public class PlayerColorChangedEventArgs : GameEventArgs
    {
        public string PlayerId { get; set; }
        public System.Drawing.Color Color { get; set; }
    }


}
