/*
 * Rules for one mode of play: minimum and maximum teams and players per team, per-hole prize
 * amounts, whether money applies, and an event flag.
 */
namespace IxtaNia.Api
{
    public class MopConfig
    {
        public string Name { get; set; }

        public int MinTeams { get; set; }

        public int MaxTeams { get; set; }

        public int MinPlayersPerTeam { get; set; }

        public int MaxPlayersPerTeam { get; set; }

        public int[] HoleMoney { get; set; }

        public bool Money { get; set; }

        public bool IsEvent { get; set; }
    }
}
