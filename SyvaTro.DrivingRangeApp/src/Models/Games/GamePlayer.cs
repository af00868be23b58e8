/*
 * Holds one player's identity, bay placement and per-shot scores. The total score is summed from
 * that list on every read, so it follows any items added to ScoreItems. ToString formats these
 * values for log output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;

namespace SyvaTro.DrivingRangeApp.Models.Games
{
    public class GamePlayer
    {
        #region Methods

        public override string ToString()
        {
            return $"PlayerId: {this.PlayerId}, Name {this.Name}, TotalScore {this.TotalScore}, AddedToBayTime: {this.AddedToBayTime}";
        }

        #endregion Methods

        #region Properties

        public string PlayerId { get; set; }

        public string OldPlayerId { get; set; }

        [JsonIgnore]
        public Color Color { get; set; }

        public string BayId { get; set; }

        public string Name { get; set; }

        public int TotalScore => this.ScoreItems.Sum(x => x.Value);

        public List<ScoreItem> ScoreItems { get; } = new List<ScoreItem>();

        public bool HasJoined { get; set; }

        public SkipType SkipType { get; set; }

        public DateTimeOffset AddedToBayTime { get; set; }

        public DateTimeOffset AddedToGameTime { get; set; }

        #endregion Properties
    }
}
