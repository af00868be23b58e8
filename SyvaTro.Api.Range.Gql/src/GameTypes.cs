/*
 * Scoring formats a game can use: Stableford, stroke, net stroke, match.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum GameTypes
    {
        STABLEFORD,
        STROKE,
        STROKE_NET,
        MATCH,
    }
}
