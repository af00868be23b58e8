/*
 * Settings for one challenge run: which challenge game, its name, attempt and round counts, time
 * limit, scoring method and flags for easy mode and events.
 */
using System.Collections.Generic;

namespace IxtaNia.Api
{
    public class ChallengeConfig
    {
        public ChallengeGame Game { get; set; }

        public string Name { get; set; }

        public int Attempts { get; set; }

        public int Rounds { get; set; }

        public float TimeLimit { get; set; }

        /// <summary>
        /// Free-form string pairs for options with no dedicated property; nothing here initializes
        /// it, so it starts null.
        /// </summary>
        public IDictionary<string, string> Extra { get; set; }

        public ChallengeScore ScoreMethod { get; set; }

        public bool EasyMode { get; set; }

        public bool IsEvent { get; set; }
    }
}
