/*
 * Declares a quit analytics event whose arguments extend GameEventArgs with a game type, distance,
 * player, round, quit-round and replay values. Every one of these values is stored as a string
 * rather than as a number or a flag.
 */
using System;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Analytics
{
    public class GameQuitAnalyticsEvent : TacPubSubEvent<GameQuitAnalyticsEventArgs> { }

    public class GameQuitAnalyticsEventArgs : GameEventArgs
    {
        public string GameType { get; set; }
        public string DistanceTypeString { get; set; }
        public string PlayerNumberString { get; set; }
        public string RoundNumberString { get; set; }
        public string QuitRoundNumberString { get; set; }
        public String ReplayGameString { get; set; }
    }
}
