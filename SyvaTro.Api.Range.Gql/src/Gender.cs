/*
 * Two gender values, MALE and FEMALE, numbered zero and one.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Gender
    {
        MALE,
        FEMALE,
    }
}
