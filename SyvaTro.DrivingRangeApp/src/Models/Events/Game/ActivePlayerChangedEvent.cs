/*
 * Declares an active-player change event whose arguments hold Old and New strings, a RoundChange
 * flag and the inherited GameId.
 */
using System;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class ActivePlayerChangedEvent : TacPubSubEvent<ActivePlayerChangedEventArgs>
    {
    }

    public class ActivePlayerChangedEventArgs : GameEventArgs
    {
        public String Old { get; set; }
        public String New { get; set; }
        public Boolean RoundChange { get; set; }
    }
}
