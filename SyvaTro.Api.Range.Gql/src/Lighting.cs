/*
 * Lighting setting: afternoon, evening or none.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Lighting
    {
        AFTERNOON,
        EVENING,
        NONE,
    }
}
