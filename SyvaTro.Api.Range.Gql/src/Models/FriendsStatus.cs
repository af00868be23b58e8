namespace SyvaTro.Api.Range.Gql.Models
{
    /// <summary>
    /// State of a friendship as the service reports it (PENDING, ACCEPTED, DECLINED, CANCELLED), and
    /// the groups the app sorts people into; the names the code uses for one status share its value.
    /// </summary>
    public enum FriendsStatus
    {
        None,
        Pending,
        Accepted,
        Declined,
        Cancelled,
        Received,
        Sent,
        RecentlyPlayed,
        Friend = Accepted,
        Added = Accepted,
        Rejected = Declined,
        PendingSent = Pending,
        PendingRequest = Received,
        PlayedWith = RecentlyPlayed,
    }
}
