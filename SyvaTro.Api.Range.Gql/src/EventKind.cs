/*
 * Separates tournament events from events played among friends.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum EventKind
    {
        TOURNAMENT,
        FRIENDS,
    }
}
