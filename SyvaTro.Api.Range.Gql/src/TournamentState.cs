/*
 * Declares the TournamentState enum in the SyvaTro.Api.Range.Gql namespace.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum TournamentState
    {
    }
}
