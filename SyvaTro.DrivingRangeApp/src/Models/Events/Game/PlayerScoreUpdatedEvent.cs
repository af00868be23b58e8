/*
 * Declares a player score event whose arguments bundle the GamePlayer, the total and round scores,
 * the shots taken in the current round and the source ScoreUpdatedEventArgs. Here Activity
 * resolves to the Game.Activity namespace.
 */
using System;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class PlayerScoreUpdatedEvent : TacPubSubEvent<PlayerScoreUpdatedEventArgs>
    {
    }

    public class PlayerScoreUpdatedEventArgs : GameEventArgs
    {
        public GamePlayer Player { get; set; }
        public Int32 TotalScore { get; set; }
        public Int32 RoundScore { get; set; }
        public Int32 ShotsTakenCurrentRound { get; set; }
        public Activity.ScoreUpdatedEventArgs ScoreUpdatedEventArgs { get; set; }
    }
}
