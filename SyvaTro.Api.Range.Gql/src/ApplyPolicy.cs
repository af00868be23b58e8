/*
 * Names whether a policy applies before or after the resolver.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum ApplyPolicy
    {
        BEFORE_RESOLVER,
        AFTER_RESOLVER,
    }
}
