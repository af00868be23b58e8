namespace SyvaTro.Api.Range.Gql.Models
{
    /// <summary>
    /// State of a friendship as the service reports it, and the groups the app sorts people into.
    /// </summary>
    public enum FriendsStatus
    {
        Pending,
        Accepted,
        Declined,
        Rejected,
        Received,
        Sent,
        Friend,
        Added,
        PendingRequest,
        PendingSent,
        PlayedWith,
        RecentlyPlayed,
    }
}
