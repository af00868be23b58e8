/*
 * Two HcpKind options: ASK_FOR_HCP or SYVATRO_INDOOR.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum HcpKind
    {
        ASK_FOR_HCP,
        SYVATRO_INDOOR,
    }
}
