/*
 * Eight compass points in clockwise order, starting at N.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Compass
    {
        N,
        NE,
        E,
        SE,
        S,
        SW,
        W,
        NW,
    }
}
