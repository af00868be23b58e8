/*
 * Declares a game-selection analytics event whose arguments add the game type, as a string, to the
 * inherited GameId.
 */
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Analytics
{
    public class GameSelectedAnalyticsEvent : TacPubSubEvent<GameSelectedAnalyticsEventArgs> { }

    public class GameSelectedAnalyticsEventArgs : GameEventArgs
    {
        public string GameType { get; set; }
    }
}
