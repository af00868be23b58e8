namespace SyvaTro.Api.Range.Gql.Queries.Friends
{
    /// <summary>
    /// Answer to a friend request; each has its own mutation file.
    /// </summary>
    public enum FriendshipRequestType
    {
        Accept,
        Decline,
        Cancel,
    }
}
