/*
 * Declares a game-start analytics event whose arguments extend GameEventArgs with GameType plus
 * the distance, player, round and replay values. Each of these is stored as a string, never as a
 * number or a flag.
 */
using System;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Analytics
{
    public class GameStartedAnalyticsEvent : TacPubSubEvent<GameStartedAnalyticsEventArgs> { }

    public class GameStartedAnalyticsEventArgs : GameEventArgs
    {
        public string GameType { get; set; }
        public string DistanceTypeString { get; set; }
        public string PlayerNumberString { get; set; }
        public string RoundNumberString { get; set; }
        public String ReplayGameString { get; set; }
    }
}
