/*
 * Three pin difficulty levels: easy, medium and hard.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Pins
    {
        EASY,
        MEDIUM,
        HARD,
    }
}
