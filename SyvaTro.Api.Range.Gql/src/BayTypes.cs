/*
 * Selects which bays to include: all, indoor simulator or range bays.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum BayTypes
    {
        ALL,
        INDOOR_SIMULATOR_BAYS,
        RANGE_BAYS,
    }
}
