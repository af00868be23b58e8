/*
 * Saved game snapshot: one game entity plus arrays of player, team and ball entities.
 */
namespace IxtaNia.Api
{
    public class SaveGameState
    {
        public SaveGameEntity Game { get; set; }
        public SaveGameEntity[] Players { get; set; }
        public SaveGameEntity[] Teams { get; set; }
        public SaveGameEntity[] Balls { get; set; }
    }
}
