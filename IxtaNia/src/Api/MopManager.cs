/*
 * Holds the fixed catalogue of play modes and looks entries up either by MopType or by a name
 * built from the game ball and score settings. Get(MopType) indexes Mops by the enum's integer
 * value, so Mops must list its 16 entries in exactly the MopType order, as it does now. Every
 * lookup returns the shared instance from the array, so editing a returned MopConfig changes it
 * for all later callers.
 */
using System.Linq;

namespace IxtaNia.Api
{
    public static class MopManager
    {
        /// <summary>
        /// Adding or reordering a member here needs the matching entry at the same position in
        /// Mops.
        /// </summary>
        public enum MopType { IndividualStroke, IndividualMatch, IndividualSkins, IndividualStableford, IndividualHazardGolfWip, BetterMatch, BetterSkins, AlternateStroke, IndividualChallenge, BetterChallenge, IndividualLongGamePractice, IndividualOnCoursePractice, ScrambleStroke, ScrambleStableford, BetterStroke, BetterStableford };

        /// <summary>
        /// readonly fixes only the array reference, so elements and their HoleMoney arrays can
        /// still be edited. Skins purses are 25000 for holes 1–6, 50000 for holes 7–12, 70000 for
        /// holes 13–17 and 200000 for hole 18, 1,000,000 in total; the other modes get 18 zero
        /// entries.
        /// </summary>
        public static readonly MopConfig[] Mops = new MopConfig[]
        {
            new MopConfig { Name = "Individual Stroke", MinTeams = 1, MaxTeams = 8, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 1, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Individual Match", MinTeams = 2, MaxTeams = 2, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 1, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Individual Skins", MinTeams = 2, MaxTeams = 8, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 8, IsEvent = false, HoleMoney= new int[] { 25000, 25000, 25000, 25000, 25000, 25000, 50000, 50000, 50000, 50000, 50000, 50000, 70000, 70000, 70000, 70000, 70000, 200000 }, Money = true },
            new MopConfig { Name = "Individual Stableford", MinTeams = 1, MaxTeams = 8, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 8, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Individual Hazard Golf (wip)", MinTeams = 1, MaxTeams = 8, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 8, IsEvent = false, HoleMoney= new int[18], Money = true },
            new MopConfig { Name = "Better Match", MinTeams = 2, MaxTeams = 2, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 2, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Better Skins", MinTeams = 2, MaxTeams = 4, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 4, IsEvent = false, HoleMoney= new int[] { 25000, 25000, 25000, 25000, 25000, 25000, 50000, 50000, 50000, 50000, 50000, 50000, 70000, 70000, 70000, 70000, 70000, 200000 }, Money = true },
            new MopConfig { Name = "Alternate Stroke", MinTeams = 2, MaxTeams = 4, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 2, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Individual Challenge", MinTeams = 1, MaxTeams = 8, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 1, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Better Challenge", MinTeams = 2, MaxTeams = 4, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 4, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Individual LongGamePractice", MinTeams = 1, MaxTeams = 1, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 1, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Individual OnCoursePractice", MinTeams = 1, MaxTeams = 1, MinPlayersPerTeam = 1, MaxPlayersPerTeam = 1, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Scramble Stroke", MinTeams = 1, MaxTeams = 2, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 4, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Scramble Stableford", MinTeams = 1, MaxTeams = 2, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 4, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Better Stroke", MinTeams = 2, MaxTeams = 4, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 2, IsEvent = false, HoleMoney= new int[18], Money = false },
            new MopConfig { Name = "Better Stableford", MinTeams = 2, MaxTeams = 4, MinPlayersPerTeam = 2, MaxPlayersPerTeam = 2, IsEvent = false, HoleMoney= new int[18], Money = false }
        };

        public static MopConfig Get(MopType type)
        {
            // MopType.BetterSkins is 6, so this returns Mops[6], the Better Skins entry; a value
            // outside 0 to 15 throws IndexOutOfRangeException.
            return Mops[(int)type];
        }

        public static MopConfig Get(GameBall ball, GameScore score)
        {
            // Joins the two enums' text with a space, so a ball value printing as Individual with
            // a score value printing as Stroke finds Individual Stroke; First throws
            // InvalidOperationException when no name matches.
            return Mops.First(x => x.Name == $"{ball} {score}");
        }
    }
}
