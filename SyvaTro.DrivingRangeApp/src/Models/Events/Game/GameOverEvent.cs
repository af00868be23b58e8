/*
 * Declares a game-over event whose arguments carry the Game and a DefaultDelay, which is five
 * seconds unless it is set.
 */
using System;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class GameOverEvent : TacPubSubEvent<GameOverEventArgs> { }

    public class GameOverEventArgs
    {
        public Games.Game Game { get; set; }
        public TimeSpan DefaultDelay { get; set; } = TimeSpan.FromSeconds(5);
    }
}
