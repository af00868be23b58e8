/*
 * Declares a ranking change event whose arguments hold the Game, the PlayerIdTrigger string and
 * two GamePlayer lists named Before and After, so that handlers can compare both lists.
 */
using System;
using System.Collections.Generic;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public class LeaderboardRankingChangedEvent : TacPubSubEvent<LeaderboardRankingChangedEventArgs>
    {
    }

    public class LeaderboardRankingChangedEventArgs : GameEventArgs
    {
        public Games.Game Game { get; set; }
        public String PlayerIdTrigger { get; set; }
        public List<GamePlayer> Before { get; set; }
        public List<GamePlayer> After { get; set; }
    }
}
