/*
 * Game setup: game type, scoring, play style and difficulty, the start hole and holes to play, and
 * rule toggles such as gimmes, shot timer, mulligans, handicaps and manual finish.
 */
namespace IxtaNia.Api
{
    public class GameConfig
    {
        public string Name { get; set; }
        public string ExternalGameID { get; set; }
        public GameBall Ball { get; set; }
        public GameScore Score { get; set; }
        public GamePlay Play { get; set; }
        public GameDifficulty Difficulty { get; set; }

        public int StartHole { get; set; }

        /// <summary>
        /// One bool per hole; true marks a hole selected for play.
        /// </summary>
        public bool[] HoleSelection { get; set; }

        public float Gimmies { get; set; }

        public bool AutoGimmies { get; set; }

        public bool ShotTimer { get; set; }

        public bool Mulligans { get; set; }

        public bool Handicapped { get; set; }

        public GameManualFinish ManualFinish { get; set; }
    }
}
