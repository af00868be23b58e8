/*
 * Distinguishes a simulator bay from a range bay; Bay.kind may be null.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum BayKind
    {
        SIMULATOR_BAY,
        RANGE_BAY,
    }
}
