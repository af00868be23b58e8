/*
 * Declares the Utm_Type enum in the SyvaTro.Api.Range.Gql namespace.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum Utm_Type
    {
    }
}
