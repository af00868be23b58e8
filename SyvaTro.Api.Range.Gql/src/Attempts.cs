/*
 * Chooses which attempt counts: the first one or the best score.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Attempts
    {
        FIRST,
        BEST_SCORE,
    }
}
