/*
 * HcpExceptionalScore options; NONE is zero and the rest follow in declared order.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum HcpExceptionalScore
    {
        NONE,
        FROM7,
        ABOVE10,
        TM6,
        TM7,
        TM8,
        TM9,
        TM10,
        TM11,
        TM12_AND_ABOVE,
    }
}
