/*
 * Payload for a Tournament.Leaderboard.Updated event, identifying the tournament, round, kind and
 * scorecard, all as plain strings.
 */
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models.Tournaments
{
    [EventAttribute(EventTypes.Tournament.Leaderboard.Updated)]
    public class LeaderboardUpdatedModel
    {
        public string TournamentId { get; set; }

        public string RoundId { get; set; }

        public string TournamentKind { get; set; }

        public string ScorecardId { get; set; }
    }
}
