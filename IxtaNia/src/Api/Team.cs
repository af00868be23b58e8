namespace IxtaNia.Api
{
    /// <summary>
    /// Runtime state of a team. Players and Balls hold references to the same objects as
    /// Player.Ball.
    /// </summary>
    public class Team
    {
        public TeamConfig Config { get; set; }
        public Ball[] Balls { get; set; }
        public Player[] Players { get; set; }

        /// <summary>
        /// Holds stroke, stableford or match based score depending on the current game
        /// </summary>
        public float Score { get; set; }

        /// <summary>
        /// Remaining dollars being added to next hole skins value
        /// </summary>
        public float RolloverMoney { get; set; }

        /// <summary>
        /// HoleScores and NetHoleScores are indexed by hole. Net scores include handicap strokes.
        /// </summary>
        public float[] HoleScores { get; set; }

        public float[] NetHoleScores { get; set; }

        /// <summary>
        /// PointsMoney holds Stableford points or skins money, depending on the format.
        /// </summary>
        public float[] PointsMoney { get; set; }

        /// <summary>
        /// ScoreBall is the index into Balls of the ball counted for the score.
        /// </summary>
        public int ScoreBall { get; set; }
    }
}
