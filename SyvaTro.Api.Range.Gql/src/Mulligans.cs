/*
 * When mulligans are allowed: never, on the first tee, or always.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Mulligans
    {
        NO,
        FIRST_TEE,
        ALWAYS,
    }
}
