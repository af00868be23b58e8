/*
 * HcpAvgType options: three LOWEST variants, then AVG2_LOWEST through AVG8_LOWEST, valued from
 * zero in that order.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum HcpAvgType
    {
        LOWEST_MINUS2,
        LOWEST_MINUS1,
        LOWEST,
        AVG2_LOWEST_MINUS1,
        AVG2_LOWEST,
        AVG3_LOWEST,
        AVG4_LOWEST,
        AVG5_LOWEST,
        AVG6_LOWEST,
        AVG7_LOWEST,
        AVG8_LOWEST,
    }
}
