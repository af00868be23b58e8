/*
 * Four invitation states: pending, accepted, declined and withdrawn.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum InvitationStatus
    {
        PENDING,
        ACCEPTED,
        DECLINED,
        WITHDRAWN,
    }
}
