/*
 * Hole subsets: all, either nine, or the holes of one par value.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum HolesEnumType
    {
        ALL,
        FRONT9,
        BACK9,
        PAR3,
        PAR4,
        PAR5,
    }
}
