using System;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Leaderboards;
using SyvaTro.DrivingRangeApp.Models.Profiles;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class GameOverEvent : TacPubSubEvent<GameOverEventArgs> { }

    public class GameOverEventArgs
    {
        public Games.Game Game { get; set; }
        /// <summary>
        /// Defaults to five seconds unless the publisher sets another delay for this game.
        /// </summary>
        public TimeSpan DefaultDelay { get; set; } = TimeSpan.FromSeconds(5);
    }
}
