/*
 * Holds the state of one game session: players keyed by id, the chosen settings and the template
 * that ranks players. Round count, strokes per round and distance type are not stored; each access
 * reads them from the settings list. Each of those reads logs a warning when its setting is
 * missing. Bay queries group players by BayId. The current-round score slice comes from a player's
 * score count and StrokesPerRound, so the settings must be filled before scores are sliced.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.Services;

namespace SyvaTro.DrivingRangeApp.Models.Games
{
    public class Game
    {
        #region Properties

        public string GameId { get; set; }

        /// <summary>
        /// Get the players. It is possible to access the player with the PlayerId as key.
        /// Use 
        /// var player = Players["Some player id"]; if (player.TotalScore ..........;
        /// to get a player and its total score
        /// </summary>
        public ConcurrentDictionary<string, GamePlayer> Players { get; set; } = new ConcurrentDictionary<string, GamePlayer>();

        public List<IGameSetting> GameSettings { get; set; } = new List<IGameSetting>();

        public IGameTemplate Template { get; set; }

        public string DistanceType
        {
            get
            {
                // Picks the first distance option with this exact setting id; a missing setting
                // gives null, which is still returned after the warning.
                var res = GameSettings.OfType<GameDistanceOption>().FirstOrDefault(x => x.GameSettingId == "TM_1_DistanceSetting")?.SelectedValue;
                if (string.IsNullOrWhiteSpace(res))
                {
                    this.Logger.LogWarning("Distance type is empty.");
                }
                return res;
            }
        }

        public int NumberOfRounds
        {
            get
            {
                // A missing round setting falls back to 0 through the null-coalescing operator,
                // which is what triggers the warning.
                var res = GameSettings.OfType<GameRoundNumberOption>().FirstOrDefault(x => x.GameSettingId == "TM_1_RoundNumberSetting")?.SelectedValue ?? 0;
                if (res == 0)
                {
                    this.Logger.LogWarning("Number of rounds is 0.");
                }
                return res;
            }
        }

        public int StrokesPerRound
        {
            get
            {
                var res = GameSettings.OfType<GameShotsPerRoundOption>().FirstOrDefault(x => x.GameSettingId == "TM_1_ShotsPerRoundSetting")?.SelectedValue ?? 0;
                if (res == 0)
                {
                    this.Logger.LogWarning("Shots per round is 0.");
                }
                return res;
            }
        }

        public int NumberOfStrokes { get; set; }

        public int CurrentRound { get; set; }

        public int LatestScore { get; set; }

        public bool IsStarted { get; set; }

        public bool GameFinished { get; set; }

        public bool ReplayGame { get; set; }

        public DateTime BayStartTime { get; set; }

        public GamePlayer ActivePlayer { get; set; }

        private ILogger<Game> _logger;
        /// <summary>
        /// Resolved lazily from the MvvmCross container the first time a warning is logged, then
        /// kept in the field.
        /// </summary>
        private ILogger<Game> Logger => this._logger ?? (this._logger = Mvx.IoCProvider.Resolve<ILogger<Game>>());

        #endregion Properties

        #region Methods

        public List<GamePlayer> PlayersOnSameBayAs(string myPlayerId)
        {
            // if there is a player on the same bay as me
            // get the other players
            var bayId = this.Players.FirstOrDefault(p => p.Key == myPlayerId).Value?.BayId;

            // An unknown player id or a player without a bay gives an empty list; otherwise the
            // list includes the asking player as well.
            return string.IsNullOrWhiteSpace(bayId) ? new List<GamePlayer>() : this.PlayersOnBay(bayId);
        }

        public List<GamePlayer> PlayersOnBay(string bayId)
        {
            // Sorted by AddedToBayTime so the earliest arrival on the bay comes first.
            return this.Players.Values.Where(p => p.BayId == bayId).OrderBy(p => p.AddedToBayTime).ToList();
        }

        public List<ScoreItem> CurrentRoundScoresForPlayer(GamePlayer player)
        {
            // StrokesPerRound must be non-zero or the division throws. With 5 strokes per round
            // and 12 score items, round is 2 and remainder is 2, so items 11 and 12 are returned;
            // with exactly 10 items the remainder is 0 and the list is empty.
            var playerRound = player.ScoreItems.Count / this.StrokesPerRound;
            var remainingScores = player.ScoreItems.Count % this.StrokesPerRound;
            var result = player.ScoreItems.Skip(playerRound * this.StrokesPerRound).Take(remainingScores).ToList();
            return result;
        }

        #endregion Methods

        #region Readonly

        /// <summary>
        /// Template must be set; ranking works on a snapshot of the player values taken at call
        /// time.
        /// </summary>
        public List<GamePlayer> PlayersByRank => Template.RankPlayers(Players.Values.ToList());

        #endregion Readonly
    }
}
