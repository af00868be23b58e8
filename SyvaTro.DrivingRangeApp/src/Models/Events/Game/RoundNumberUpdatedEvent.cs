/*
 * Declares a round number event whose arguments hold the new RoundNumber, a PlayerChange flag and
 * the inherited GameId.
 */
using System;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class RoundNumberUpdatedEvent : TacPubSubEvent<RoundNumberUpdatedEventArgs> { }

    public class RoundNumberUpdatedEventArgs : GameEventArgs
    {
        public Int32 RoundNumber { get; set; }
        public Boolean PlayerChange { get; set; }
    }
}
