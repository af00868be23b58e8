/*
 * Declares a game-start event whose argument pairs a settings dictionary keyed by string with a
 * BayId string.
 */
using System;
using System.Collections.Generic;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game.Activity
{
    public class GameStartedEvent : TacPubSubEvent<GameStarted> { }


    public class GameStarted
    {
        public Dictionary<String, Object> GameSettings { get; set; }
        public String BayId { get; set; }
    }

}
