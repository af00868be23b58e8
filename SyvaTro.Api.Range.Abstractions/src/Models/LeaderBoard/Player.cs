namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// The player of a leaderboard row.
    /// </summary>
    public class Player : Data.Player
    {
    }
}
