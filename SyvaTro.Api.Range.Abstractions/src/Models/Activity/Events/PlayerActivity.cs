/*
 * Player-level activity events, each carrying the trimmed activity shape from its base. Joining
 * names only the player; leaving adds the bay and a reason; a bay change gives the bay; a club
 * change gives the Club; a current-player change names the player now active on a bay.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity.Events
{
    public abstract class PlayerActivityBaseEventArgs : ActivityBaseEventArgs
    {
        public ActivityEventActivity Activity { get; set; }
    }

    public class PlayerJoinedActivityEventArgs : PlayerActivityBaseEventArgs
    {
        public ActivityEventPlayer Player { get; set; }
    }

    public class PlayerLeftActivityEventArgs : PlayerActivityBaseEventArgs
    {
        public ActivityEventPlayer Player { get; set; }
        public ActivityBay Bay { get; set; }
        public string Reason { get; set; }
    }

    public class PlayerBayChangedEventArgs : PlayerActivityBaseEventArgs
    {
        public ActivityEventPlayer Player { get; set; }
        public ActivityBay Bay { get; set; }
    }

    public class PlayerClubChangedEventArgs : PlayerActivityBaseEventArgs
    {
        public ActivityEventPlayer Player { get; set; }
        public Club Club { get; set; }
    }

    public class CurrentBayPlayerChangedEventArgs : PlayerActivityBaseEventArgs
    {
        public ActivityEventPlayer CurrentPlayer { get; set; }
        public ActivityBay Bay { get; set; }
    }
}
