/*
 * Carries scoring data. ScoreResult bundles one shot's outcome: target, distance, zone, whether it
 * updates an earlier score, points taken from another player and the related event arguments.
 * ScoreItem is a single score entry whose values are fixed at construction. TargetInfo describes a
 * target and a ball position.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Events.Game.Activity;

namespace SyvaTro.DrivingRangeApp.Models.Games
{
    public class ScoreResult
    {
        public Target Target { get; set; }

        public double DistanceToPin { get; set; }

        public int Score { get; set; }

        public int TargetZone { get; set; }

        public bool UpdateOfPreviousScore { get; set; }

        public string LosingPlayerId { get; set; }

        public int LossScore { get; set; }

        public int LossStrokeNumber { get; set; }

        public ScoreUpdatedEventArgs EventArgs { get; set; }

        public ScoreUpdatedEventArgs LossEventArgs { get; set; }
    }

    public class ScoreItem
    {
        public int Value { get; private set; }

        public bool UpdateOfPreviousScore { get; private set; }

        /// <summary>
        /// Private setters mean a changed score needs a new ScoreItem; updateOfPreviousScore
        /// defaults to false for a plain new shot.
        /// </summary>
        public ScoreItem(int value, bool updateOfPreviousScore = false)
        {
            this.Value = value;
            this.UpdateOfPreviousScore = updateOfPreviousScore;
        }

        public override string ToString()
        {
            return $"Value: {this.Value}, UpdateOfPreviousScore: {this.UpdateOfPreviousScore}";
        }
    }

    public class TargetInfo
    {
        public string Id { get; set; }

        public double DistanceToPin { get; set; }

        public bool UseSpecificTarget { get; set; }

        public double BallX { get; set; }

        public double BallY { get; set; }

        public double BallZ { get; set; }
    }
}
