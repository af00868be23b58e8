/*
 * Which holes to play: all, the front nine or the back nine.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Holes
    {
        ALL_HOLES,
        FRONT_NINE,
        BACK_NINE,
    }
}
