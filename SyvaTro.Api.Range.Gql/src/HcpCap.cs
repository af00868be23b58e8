/*
 * Cap setting: none, a soft cap or a hard cap.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum HcpCap
    {
        NONE,
        SOFT_CAP,
        HARD_CAP,
    }
}
